// Substituto da biblioteca Talberia do fabricante, que não pode ser obtida: só os membros que o DALRAREL usa.
using System;

namespace Talberia
{
    /// <summary>
    /// Define um principal que carrega a identificação do seu contexto.
    /// </summary>
    public interface IPrincipalContextId
    {
        /// <summary>
        /// Propriedade que contém a identificação do contexto.
        /// </summary>
        Guid ContextId { get; set; }
    }
}
