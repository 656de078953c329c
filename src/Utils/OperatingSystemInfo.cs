using Otimiza;
using System.Management;

namespace DALRAREL.Utils
{
    /// <summary>
    /// Retorna informações do sistema operacional.
    /// </summary>
    public class OperatingSystemInfo : CustomDictionary<string,string>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OperatingSystemInfo"/> class.
        /// </summary>
        public OperatingSystemInfo()
        {
            ManagementClass mc = new ManagementClass("Win32_OperatingSystem");
            ManagementObjectCollection moc = mc.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                foreach (PropertyData p in mo.Properties)
                {
                    if (p.Value != null)
                        this.Add(p.Name, p.Value.ToString());
                }
            }
        }
    }
}
