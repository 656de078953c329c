/*
 * Downloads a resource with an HTTP GET, built by a new ServiceClientBase on each call, either
 * into a destination file or into a MemoryStream returned to the caller, and reports progress
 * through the optional callback. Both synchronous overloads share the same error path. A
 * WebException that carries an HTTP response, other than 503, has its body read, gunzipped when
 * flagged, optionally hash-checked, and deserialized into Data.Error, which is then thrown as a
 * ServiceException. Every other WebException, and any failure while reading that error body,
 * rethrows the original exception. The async method only moves the file download onto a task.
 */
using Otimiza.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace DALRAREL.Utils
{
    /// <summary>
    /// Download utility.
    /// </summary>
    public class DownloadUtil
    {
        /// <summary>
        /// Download Asynchronous file.
        /// </summary>
        public static async System.Threading.Tasks.Task DownloadFileAsync(string endpointUri, string destFile, Action<TransferProgressEventArgs> transferProgress)
        {
            // StartNew runs the blocking download on a pool thread, so any exception from
            // DownloadFile surfaces when the returned task is awaited.
            await System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                DownloadUtil.DownloadFile(endpointUri, destFile, transferProgress);
            });
        }

        /// <summary>
        /// Download file.
        /// </summary>
        public static void DownloadFile(string endpointUri, string destFile, Action<TransferProgressEventArgs> transferProgress)
        {
            // The same client instance both builds the request and supplies the authorization
            // type, hash function and text encoding used later to decode an error body.
            ServiceClientBase service = new ServiceClientBase();
            try
            {
                Uri uri = new Uri(endpointUri);
                HttpWebRequest request = service.CreateWebRequest("GET", uri, new SortedDictionary<string, string>());
                // Timeout (10 s) limits the wait for GetResponse, and ReadWriteTimeout (5 s)
                // limits each read from the response stream.
                request.ReadWriteTimeout = 5000;
                request.Timeout = 10000;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // Only 200 and 206 write anything, so any other success status returns
                    // normally and leaves the destination untouched.
                    if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.PartialContent)
                    {
                        long contentLength;
                        // A missing or non-numeric Content-Length throws ArgumentNullException.
                        // That is not a WebException, so it passes the catch below unchanged.
                        if(long.TryParse(response.Headers["Content-Length"], out contentLength) == false)
                            throw new ArgumentNullException("Content-Length não retornado");
                        StreamUtil.WriteStreamToFile(response.GetResponseStream(), destFile, false, 0, contentLength, transferProgress);
                    }
                }
            }
            catch (WebException exception)
            {
                // Response is null when no HTTP response arrived, for example on a timeout or a
                // failed connection, and that case falls to the final rethrow.
                HttpWebResponse errorResponse = exception.Response as HttpWebResponse;
                if (errorResponse != null)
                {
                    // A 503 is rethrown as is, without its body being read or parsed.
                    if (errorResponse.StatusCode == HttpStatusCode.ServiceUnavailable)
                        throw exception;
                    Data.Error serverError = null;
                    try
                    {
                        if (errorResponse != null)
                        {
                            using (Stream responseStream = errorResponse.GetResponseStream())
                            {
                                if (responseStream != null)
                                {
                                    byte[] responseObject = null;
                                    using (MemoryStream ms = new MemoryStream())
                                    {
                                        // With a callback, progress is also reported while the
                                        // error body is read. ContentLength is -1 when the server
                                        // sent no length.
                                        if (transferProgress == null)
                                            StreamUtil.WriteStreamToStream(responseStream, ms);
                                        else
                                            StreamUtil.WriteStreamToStream(responseStream, ms, 0, errorResponse.ContentLength, 0, transferProgress);
                                        responseObject = ms.ToArray();
                                    }
                                    string headerMd5 = string.Empty;
                                    // The header that holds the expected hash depends on the
                                    // client's authorization type, but both are checked with
                                    // CalculateFenterixHash.
                                    if (service.AuthorizationService == AuthorizationServiceType.AmazonWebService)
                                        headerMd5 = errorResponse.Headers["Content-MD5"] ?? string.Empty;
                                    else
                                        headerMd5 = errorResponse.Headers["X-Otm-Content-Hash"] ?? string.Empty;
                                    // Decompression happens before hashing, so the hash is
                                    // compared against the decoded bytes. "GZIP" and "gzip" both
                                    // match because of ToLower.
                                    if ((errorResponse.Headers["Content-Encoding"] ?? string.Empty).ToLower().Contains("gzip"))
                                        responseObject = GZipUtil.Decompress(responseObject);
                                    string returnMd5 = string.Empty;
                                    if (!string.IsNullOrEmpty(headerMd5))
                                    {
                                        // The check runs only when the header is present. A
                                        // mismatch throws, and the catch below swaps that for the
                                        // original WebException.
                                        returnMd5 = service.CalculateFenterixHash(responseObject);
                                        if (!string.IsNullOrEmpty(headerMd5) && !returnMd5.Equals(headerMd5))
                                            throw new Exception("Resumo do objeto recebido não confere com o informado");
                                    }
                                    // Bytes are turned into text with the client's ServiceEncoding
                                    // before deserialization.
                                    serverError = SerializationUtil.Deserialize<Data.Error>(service.ServiceEncoding.GetString(responseObject));
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Any failure in reading, decompressing, verifying or deserializing the
                        // error body is discarded, and the caller sees the original WebException.
                        throw exception;
                    }

                    // Wraps the HTTP status, the parsed server error and the original WebException
                    // as the inner exception.
                    throw new ServiceException(errorResponse.StatusCode, serverError, exception);
                }
                else
                    throw exception;
            }
        }

        /// <summary>
        /// Download file.
        /// </summary>
        public static MemoryStream DownloadFile(string endpointUri, Action<TransferProgressEventArgs> transferProgress)
        {
            // Same request flow as the file overload, but the bytes go into a MemoryStream that
            // the caller receives and must dispose.
            ServiceClientBase service = new ServiceClientBase();
            try
            {
                MemoryStream ms = new MemoryStream();
                Uri uri = new Uri(endpointUri);
                HttpWebRequest request = service.CreateWebRequest("GET", uri, new SortedDictionary<string, string>());
                request.ReadWriteTimeout = 5000;
                // Same limits as the file overload: 10 s to get a response and 5 s per stream
                // read.
                request.Timeout = 10000;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // For a success status other than 200 or 206, nothing is copied and the empty
                    // stream is still returned.
                    if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.PartialContent)
                    {
                        long contentLength;
                        // Raised outside WebException handling, so it reaches the caller directly,
                        // and the stream created above is never returned.
                        if (long.TryParse(response.Headers["Content-Length"], out contentLength) == false)
                            throw new ArgumentNullException("Content-Length não retornado");
                        StreamUtil.WriteStreamToStream(response.GetResponseStream(), ms, 0, 0, contentLength, transferProgress);
                    }
                }
                return ms;
            }
            catch (WebException exception)
            {
                // Error handling from here matches the file overload, with 503 and responses
                // without HTTP data rethrown as is.
                HttpWebResponse errorResponse = exception.Response as HttpWebResponse;
                if (errorResponse != null)
                {
                    if (errorResponse.StatusCode == HttpStatusCode.ServiceUnavailable)
                        throw exception;
                    Data.Error serverError = null;
                    try
                    {
                        if (errorResponse != null)
                        {
                            using (Stream responseStream = errorResponse.GetResponseStream())
                            {
                                if (responseStream != null)
                                {
                                    byte[] responseObject = null;
                                    // This buffer exists only to collect the error body and is
                                    // disposed once its bytes are copied out. It is separate from
                                    // the stream that would have been returned.
                                    using (MemoryStream ms = new MemoryStream())
                                    {
                                        if (transferProgress == null)
                                            StreamUtil.WriteStreamToStream(responseStream, ms);
                                        else
                                            StreamUtil.WriteStreamToStream(responseStream, ms, 0, errorResponse.ContentLength, 0, transferProgress);
                                        responseObject = ms.ToArray();
                                    }
                                    string headerMd5 = string.Empty;
                                    if (service.AuthorizationService == AuthorizationServiceType.AmazonWebService)
                                        headerMd5 = errorResponse.Headers["Content-MD5"] ?? string.Empty;
                                    else
                                        headerMd5 = errorResponse.Headers["X-Otm-Content-Hash"] ?? string.Empty;
                                    if ((errorResponse.Headers["Content-Encoding"] ?? string.Empty).ToLower().Contains("gzip"))
                                        responseObject = GZipUtil.Decompress(responseObject);
                                    string returnMd5 = string.Empty;
                                    if (!string.IsNullOrEmpty(headerMd5))
                                    {
                                        returnMd5 = service.CalculateFenterixHash(responseObject);
                                        if (!string.IsNullOrEmpty(headerMd5) && !returnMd5.Equals(headerMd5))
                                            throw new Exception("Resumo do objeto recebido não confere com o informado");
                                    }
                                    // A body that fails to deserialize is handled by the catch
                                    // below, which rethrows the original WebException.
                                    serverError = SerializationUtil.Deserialize<Data.Error>(service.ServiceEncoding.GetString(responseObject));
                                }
                            }
                        }
                    }
                    catch
                    {
                        throw exception;
                    }

                    // Reached only after the error body was parsed, or when it had no stream, and
                    // it replaces the WebException for the caller.
                    throw new ServiceException(errorResponse.StatusCode, serverError, exception);
                }
                else
                    throw exception;
            }
        }
    }
}
