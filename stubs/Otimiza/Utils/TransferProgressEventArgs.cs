// Substituto da biblioteca Otimiza do fabricante, que não pode ser obtida: só os membros que o DALRAREL usa.
using System;

namespace Otimiza.Utils
{
    /// <summary>
    /// Progresso de uma transferência.
    /// </summary>
    public class TransferProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Propriedade que contém os bytes transferidos até agora.
        /// </summary>
        public long BytesTransferred { get; private set; }

        /// <summary>
        /// Propriedade que contém o total de bytes esperado.
        /// </summary>
        public long TotalBytes { get; private set; }

        /// <summary>
        /// Construtor.
        /// </summary>
        public TransferProgressEventArgs(long bytesTransferred, long totalBytes)
        {
            this.BytesTransferred = bytesTransferred;
            this.TotalBytes = totalBytes;
        }
    }
}
