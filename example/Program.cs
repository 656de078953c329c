/*
 * Downloads the URL in the first argument to the file in the second through DownloadUtil, printing
 * transferred and total bytes on each progress callback; it exits with 2 on a wrong argument
 * count, 1 on ServiceException, and 0 on success.
 */
using System;
using DALRAREL;
using DALRAREL.Utils;

namespace Example
{
    /// <summary>
    /// Baixa URL em FILE com o DownloadUtil, mostrando o progresso.
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Uso: dotnet run --project example -- URL FILE");
                return 2;
            }
            try
            {
                // Only ServiceException is caught below, so any other exception from the download
                // escapes Main.
                DownloadUtil.DownloadFile(args[0], args[1], progress =>
                    Console.WriteLine("{0} de {1} bytes", progress.BytesTransferred, progress.TotalBytes));
                Console.WriteLine("Gravado em {0}", args[1]);
                return 0;
            }
            catch (ServiceException exception)
            {
                Console.Error.WriteLine("Erro {0} ({1}): {2}", (int)exception.StatusCode, exception.StatusCode, exception.ServerError);
                return 1;
            }
        }
    }
}
