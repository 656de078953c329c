using System;
using System.Globalization;
using Otimiza;

namespace DALRAREL.Utils
{
    /// <summary>
    /// Define métodos para converção de tipos.
    /// </summary>
    public static class ConvertUtil
    {
        private static CultureInfo _cultureUS = null;

        /// <summary>
        /// Retorna a cultura utilizada pelo framework fenterix.
        /// </summary>
        public static CultureInfo CultureUS
        {
            get
            {
                if (_cultureUS == null)
                    _cultureUS = new CultureInfo("en-US");
                return _cultureUS;
            }
        }

        /// <summary>
        /// Converte uma string em um valor de tipo especificado.
        /// </summary>
        public static object ChangeType(string value, Type type)
        {
            if (value == null)
                return type.Default();
            else if (type == typeof(Guid))
                return Guid.Parse(value);
            else if (type == typeof(DateTime))
                return DateTime.Parse(value);
            else if (type == typeof(bool))
            {
                int t = 0;
                if (value.Length == 1 && int.TryParse(value, out t))
                    return Convert.ChangeType(t, type);
                else
                    return Convert.ChangeType(value, type);
            }
            else if (type.IsEnum)
                return Enum.Parse(type, value);
            else
                return Convert.ChangeType(value, type, CultureUS);
        }
    }
}
