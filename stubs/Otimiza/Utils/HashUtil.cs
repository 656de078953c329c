// Substituto da biblioteca Otimiza do fabricante, que não pode ser obtida: só os membros que o DALRAREL usa.
using System;
using System.Security.Cryptography;

namespace Otimiza.Utils
{
    /// <summary>
    /// Calcula resumos em base64, a forma do header Content-MD5.
    /// </summary>
    public static class HashUtil
    {
        /// <summary>
        /// Retorna o MD5 do conteúdo em base64.
        /// </summary>
        public static string CalculateMD5(byte[] contentBytes)
        {
            return Convert.ToBase64String(MD5.HashData(contentBytes));
        }

        /// <summary>
        /// Retorna o resumo do conteúdo em base64 com o algoritmo informado.
        /// </summary>
        public static string CalculateHash(HashAlgorithm algorithm, byte[] contentBytes)
        {
            return Convert.ToBase64String(algorithm.ComputeHash(contentBytes));
        }
    }
}
