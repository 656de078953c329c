// Substituto da biblioteca Talberia do fabricante, que não pode ser obtida: só os membros que o DALRAREL usa.
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Talberia.Utils
{
    /// <summary>
    /// Converte objetos em xml e xml em objetos com o <see cref="XmlSerializer"/>.
    /// </summary>
    public static class XmlUtil
    {
        /// <summary>
        /// Converte um objeto em xml.
        /// </summary>
        public static string ConverterEmXml(object obj, XmlConverterSettings settings)
        {
            XmlWriterSettings writerSettings = new XmlWriterSettings();
            writerSettings.Indent = !settings.RemoveSpaceBetweenTags;
            writerSettings.OmitXmlDeclaration = settings.RemoveXmlVersion;
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            if (settings.RemoveNamespaces)
                namespaces.Add(string.Empty, string.Empty);

            using (StringWriter stringWriter = new StringWriter())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter, writerSettings))
                {
                    new XmlSerializer(obj.GetType()).Serialize(xmlWriter, obj, namespaces);
                }
                return stringWriter.ToString();
            }
        }

        /// <summary>
        /// Converte um xml em objeto do tipo informado.
        /// </summary>
        public static T ConverterEmObjeto<T>(string xml)
        {
            return (T)ConverterEmObjeto(xml, typeof(T));
        }

        /// <summary>
        /// Converte um xml em objeto do tipo informado.
        /// </summary>
        public static object ConverterEmObjeto(string xml, Type type)
        {
            using (StringReader stringReader = new StringReader(xml))
            {
                return new XmlSerializer(type).Deserialize(stringReader);
            }
        }
    }
}
