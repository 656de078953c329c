using Newtonsoft.Json;
using Talberia.Utils;
using System;
using System.Threading.Tasks;

namespace DALRAREL.Utils
{
    /// <summary>
    /// Every XML or JSON failure is rethrown as SerializationException with the original exception
    /// inside.
    /// </summary>
    public class SerializationUtil
    {
        /// <summary>
        /// A new settings object is built on each call, so callers may change it freely.
        /// </summary>
        public static XmlConverterSettings ObterXmlConverterSettings()
        {
            XmlConverterSettings xmlConverterSettings = new XmlConverterSettings();
            xmlConverterSettings.RemoveNamespaces = true;
            xmlConverterSettings.RemoveSpaceBetweenTags = true;
            xmlConverterSettings.RemoveXmlVersion = true;
            return xmlConverterSettings;
        }

        /// <summary>
        /// Any type other than XML is treated as JSON. JSON is written unindented and leaves out
        /// null properties.
        /// </summary>
        public static string Serialize(object obj, SerializationTypes serializationType)
        {
            string result = String.Empty;
            try
            {
                if (serializationType == SerializationTypes.XML)
                    result = XmlUtil.ConverterEmXml(obj, ObterXmlConverterSettings());
                else
                    result = JsonConvert.SerializeObject(obj, Formatting.None,
                                new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
            }
            catch (Exception ex)
            {
                throw new SerializationException(String.Format("Não foi possivel serializar o objeto informado em {0}.",
                    serializationType.ToString()), ex);
            }
            return result;
        }

        public async static Task<string> SerializeAsync(object obj, SerializationTypes serializationType)
        {
            // Serialization runs on a thread-pool task. A failure surfaces on await as the same
            // SerializationException.
            return await Task.Factory.StartNew(() => 
            {
                return Serialize(obj, serializationType);
            });
        }

        public static T Deserialize<T>(string input, SerializationTypes serializationType)
        {
            try
            {
                if (serializationType == SerializationTypes.XML)
                    return XmlUtil.ConverterEmObjeto<T>(input);
                else
                    return JsonConvert.DeserializeObject<T>(input);
            }
            catch(Exception ex)
            {
                // The input text travels with the exception for diagnosis.
                throw new SerializationException(String.Format("Não foi possivel deserializar a string do tipo '{0}' em objeto.",
                    serializationType.ToString()), input, ex);
            }
        }

        public static object Deserialize(string input, Type type, SerializationTypes serializationType)
        {
            try
            {
                if (serializationType == SerializationTypes.XML)
                    return XmlUtil.ConverterEmObjeto(input, type);
                else
                    return JsonConvert.DeserializeObject(input, type);
            }
            catch (Exception ex)
            {
                throw new SerializationException(String.Format("Não foi possivel deserializar a string do tipo '{0}' em objeto.",
                    serializationType.ToString()), input, ex);
            }
        }

        public static object Deserialize(string input, Type type)
        {
            SerializationTypes serializationType = SerializationTypes.JSON;
            try
            {
                // Only '<' in the very first position selects XML. Leading whitespace or a
                // byte-order mark sends the input to JSON. A null input throws inside the try and
                // is reported as JSON.
                if (input.StartsWith("<"))
                {
                    // Set before parsing so the error message names the format that was tried.
                    serializationType = SerializationTypes.XML;
                    return XmlUtil.ConverterEmObjeto(input, type);
                }
                else
                    return JsonConvert.DeserializeObject(input, type);
            }
            catch (Exception ex)
            {
                throw new SerializationException(String.Format("Não foi possivel deserializar a string '{0}' em objeto.", serializationType.ToString()), input, ex);
            }
        }

        public async static Task<T> DeserializeAsync<T>(string input, SerializationTypes serializationType)
        {
            return await Task.Factory.StartNew(() =>
            {
                return Deserialize<T>(input, serializationType);
            });
        }

        public static T Deserialize<T>(string input)
        {
            SerializationTypes serializationType = SerializationTypes.JSON;
            try
            {
                if (input.StartsWith("<"))
                {
                    serializationType = SerializationTypes.XML;
                    return XmlUtil.ConverterEmObjeto<T>(input);
                }
                else
                    return JsonConvert.DeserializeObject<T>(input);
            }
            catch (Exception ex)
            {
                throw new SerializationException(String.Format("Não foi possivel deserializar a string '{0}' em objeto.", serializationType.ToString()), input, ex);
            }
        }
    }
}

namespace DALRAREL
{
    public enum SerializationTypes
    {
        JSON = 0,
        XML = 1
    }
}
