// Substituto da biblioteca Otimiza do fabricante, que não pode ser obtida: só os membros que o DALRAREL usa.
using System.IO;
using System.IO.Compression;

namespace Otimiza.Utils
{
    /// <summary>
    /// Compressão gzip.
    /// </summary>
    public static class GZipUtil
    {
        /// <summary>
        /// Retorna o conteúdo descompactado.
        /// </summary>
        public static byte[] Decompress(byte[] compressed)
        {
            using (GZipStream gzip = new GZipStream(new MemoryStream(compressed), CompressionMode.Decompress))
            using (MemoryStream result = new MemoryStream())
            {
                gzip.CopyTo(result);
                return result.ToArray();
            }
        }
    }
}
