// Substituto da biblioteca Otimiza do fabricante, que não pode ser obtida: só os membros que o DALRAREL usa.
using System;

namespace Otimiza
{
    /// <summary>
    /// Extensões do <see cref="Type"/>.
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// Retorna o valor padrão do tipo, null para os tipos de referência.
        /// </summary>
        public static object Default(this Type type)
        {
            if (type.IsValueType)
                return Activator.CreateInstance(type);
            return null;
        }
    }
}
