/*
 * Runs DownloadUtil against a local HttpListener that answers every request with one fixed status,
 * body and header set. The success test checks that the file and stream overloads copy the body
 * byte for byte and report progress up to its length. The error tests show that a 404 body becomes
 * a ServiceException when its X-Otm-Content-Hash matches the SHA-1 of the JSON, with or without
 * gzip. When the hash does not match, the WebException reaches the caller as it was raised.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using DALRAREL.Utils;
using Otimiza.Utils;
using Xunit;

namespace DALRAREL.Tests
{
    public class DownloadUtilTests
    {
        /// <summary>
        /// The error body whose Code and Message the ServiceException test reads back.
        /// </summary>
        private const string ERROR_JSON = "{\"Code\":7,\"Message\":\"Arquivo não encontrado\",\"Resource\":\"/arquivo\"}";

        /// <summary>
        /// Atende cada solicitação com a mesma resposta num HttpListener em 127.0.0.1 e chama o teste com a url.
        /// </summary>
        private static void Serve(int status, byte[] body, Dictionary<string, string> headers, Action<string> test)
        {
            // Binding to port 0 lets the system choose a free port, which is released at once so
            // that HttpListener can take it.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            Task server = Task.Run(() =>
            {
                // The loop ends when Stop or Close makes GetContext throw, and the catches turn
                // that into a return.
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (HttpListenerException) { return; }
                    catch (ObjectDisposedException) { return; }
                    context.Response.StatusCode = status;
                    foreach (KeyValuePair<string, string> header in headers)
                        context.Response.Headers[header.Key] = header.Value;
                    // Setting ContentLength64 before writing gives the client the length that the
                    // progress test expects as TotalBytes.
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            try
            {
                test(string.Format("http://127.0.0.1:{0}/arquivo", port));
            }
            finally
            {
                // Stopping and closing the listener ends the serving task; the task itself is not
                // awaited.
                listener.Stop();
                listener.Close();
            }
        }

        [Fact]
        public void DownloadFile_WritesFileAndStreamReportingProgress()
        {
            // The body is large enough to take several reads, and the fixed seed keeps it the same
            // on each run.
            byte[] body = new byte[300000];
            new Random(1).NextBytes(body);
            string path = Path.GetTempFileName();
            Serve(200, body, new Dictionary<string, string>(), url =>
            {
                TransferProgressEventArgs last = null;
                // Only the last progress event is kept, and it must show every byte transferred
                // out of the full length.
                DownloadUtil.DownloadFile(url, path, progress => last = progress);
                Assert.Equal(body, File.ReadAllBytes(path));
                Assert.Equal(body.Length, last.BytesTransferred);
                Assert.Equal(body.Length, last.TotalBytes);

                last = null;
                // The stream overload returns the body in memory; only TotalBytes is checked for
                // its progress.
                MemoryStream stream = DownloadUtil.DownloadFile(url, progress => last = progress);
                Assert.Equal(body, stream.ToArray());
                Assert.Equal(body.Length, last.TotalBytes);
            });
            File.Delete(path);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DownloadFile_ErrorBodyWithMatchingHashThrowsServiceException(bool gzip)
        {
            byte[] json = Encoding.UTF8.GetBytes(ERROR_JSON);
            Dictionary<string, string> headers = new Dictionary<string, string>();
            // The hash header is the base64 SHA-1 of the uncompressed JSON even in the gzip case,
            // so the match holds only after decompression.
            headers["X-Otm-Content-Hash"] = Convert.ToBase64String(SHA1.HashData(json));
            byte[] body = json;
            if (gzip)
            {
                headers["Content-Encoding"] = "gzip";
                MemoryStream compressed = new MemoryStream();
                using (GZipStream stream = new GZipStream(compressed, CompressionMode.Compress))
                    stream.Write(json, 0, json.Length);
                body = compressed.ToArray();
            }
            Serve(404, body, headers, url =>
            {
                // The call throws before the path is written, and the original WebException is
                // kept as the inner exception.
                ServiceException exception = Assert.Throws<ServiceException>(() => DownloadUtil.DownloadFile(url, Path.Combine(Path.GetTempPath(), "nunca"), null));
                Assert.Equal(HttpStatusCode.NotFound, exception.StatusCode);
                Assert.Equal(7, exception.ServerError.Code);
                Assert.Equal("Arquivo não encontrado", exception.ServerError.Message);
                Assert.IsType<WebException>(exception.InnerException);

                // The stream overload raises the same ServiceException with the same status.
                Assert.Equal(HttpStatusCode.NotFound, Assert.Throws<ServiceException>(() => DownloadUtil.DownloadFile(url, progress => { })).StatusCode);
            });
        }

        [Fact]
        public void DownloadFile_ErrorBodyWithWrongHashThrowsWebException()
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            // This hash is taken over other text, so it cannot match the body.
            headers["X-Otm-Content-Hash"] = Convert.ToBase64String(SHA1.HashData(Encoding.UTF8.GetBytes("outro")));
            Serve(404, Encoding.UTF8.GetBytes(ERROR_JSON), headers, url =>
            {
                // The cast picks the overload that takes a progress callback; with the wrong hash,
                // the 404 surfaces as a WebException that still carries the response.
                WebException exception = Assert.Throws<WebException>(() => DownloadUtil.DownloadFile(url, (Action<TransferProgressEventArgs>)null));
                Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)exception.Response).StatusCode);
            });
        }
    }
}
