// Substituto do WMI do Windows (pacote System.Management), que fora do Windows só lança PlatformNotSupportedException.
// Só compilado fora do Windows: a instância de Win32_OperatingSystem traz algumas propriedades lidas do sistema em execução.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace System.Management
{
    /// <summary>
    /// Classe de gerenciamento; só Win32_OperatingSystem tem instância.
    /// </summary>
    public class ManagementClass
    {
        private string _path;

        /// <summary>
        /// Construtor.
        /// </summary>
        public ManagementClass(string path)
        {
            _path = path;
        }

        /// <summary>
        /// Retorna as instâncias da classe.
        /// </summary>
        public ManagementObjectCollection GetInstances()
        {
            ManagementObjectCollection instances = new ManagementObjectCollection();
            if (_path == "Win32_OperatingSystem")
            {
                ManagementObject os = new ManagementObject();
                os.Properties.Add(new PropertyData("Caption", RuntimeInformation.OSDescription));
                os.Properties.Add(new PropertyData("Version", Environment.OSVersion.Version.ToString()));
                os.Properties.Add(new PropertyData("OSArchitecture", RuntimeInformation.OSArchitecture.ToString()));
                os.Properties.Add(new PropertyData("CSName", Environment.MachineName));
                instances.Add(os);
            }
            return instances;
        }
    }

    /// <summary>
    /// Instâncias de uma classe de gerenciamento.
    /// </summary>
    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    /// <summary>
    /// Instância de uma classe de gerenciamento.
    /// </summary>
    public class ManagementObject
    {
        private PropertyDataCollection _properties = new PropertyDataCollection();

        /// <summary>
        /// Propriedade que contém as propriedades da instância.
        /// </summary>
        public PropertyDataCollection Properties
        {
            get { return _properties; }
        }
    }

    /// <summary>
    /// Propriedades de uma instância.
    /// </summary>
    public class PropertyDataCollection : List<PropertyData>
    {
    }

    /// <summary>
    /// Propriedade de uma instância.
    /// </summary>
    public class PropertyData
    {
        /// <summary>
        /// Construtor.
        /// </summary>
        public PropertyData(string name, object value)
        {
            this.Name = name;
            this.Value = value;
        }

        /// <summary>
        /// Propriedade que contém o nome.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Propriedade que contém o valor.
        /// </summary>
        public object Value { get; private set; }
    }
}
