// Substituto da biblioteca Otimiza do fabricante, que não pode ser obtida: só os membros que o DALRAREL usa.
using System;
using System.IO;

namespace Otimiza.Utils
{
    /// <summary>
    /// Copia streams informando o progresso.
    /// </summary>
    public static class StreamUtil
    {
        private const int BUFFER_SIZE = 81920;

        /// <summary>
        /// Grava todo o stream no arquivo, informando o progresso sobre o tamanho informado.
        /// </summary>
        public static void WriteStreamToFile(Stream input, string path, bool append, long offset, long length, Action<TransferProgressEventArgs> transferProgress)
        {
            using (FileStream output = new FileStream(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write))
            {
                WriteStreamToStream(input, output, offset, length, 0, transferProgress);
            }
        }

        /// <summary>
        /// Copia todo o stream de entrada para o de saída.
        /// </summary>
        public static void WriteStreamToStream(Stream input, Stream output)
        {
            WriteStreamToStream(input, output, 0, 0, 0, null);
        }

        /// <summary>
        /// Copia todo o stream de entrada para o de saída, informando o progresso sobre totalLength ou, se zero, sobre length.
        /// </summary>
        public static void WriteStreamToStream(Stream input, Stream output, long offset, long length, long totalLength, Action<TransferProgressEventArgs> transferProgress)
        {
            long total = totalLength > 0 ? totalLength : length;
            long transferred = offset;
            byte[] buffer = new byte[BUFFER_SIZE];
            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
                transferred += read;
                if (transferProgress != null)
                    transferProgress(new TransferProgressEventArgs(transferred, total));
            }
        }
    }
}
