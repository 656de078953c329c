// Substituto da biblioteca Talberia do fabricante, que não pode ser obtida: só os membros que o DALRAREL usa.
using System;

namespace Talberia
{
    /// <summary>
    /// Retorna a data e hora atuais.
    /// </summary>
    public static class InternalDateTime
    {
        /// <summary>
        /// Propriedade que retorna a data e hora locais atuais.
        /// </summary>
        public static DateTime Now
        {
            get { return DateTime.Now; }
        }

        /// <summary>
        /// Propriedade que retorna a data e hora UTC atuais.
        /// </summary>
        public static DateTime UtcNow
        {
            get { return DateTime.UtcNow; }
        }
    }
}
