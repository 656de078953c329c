/*
 * Builds HTTP/1.1 request and response text by filling placeholders in fixed templates. Each
 * header method writes a start line, then one "name: value" line per key, then a Content-Length
 * line when the length is positive. Each message method puts the matching header text before two
 * CRLF pairs, followed by the body.
 */
using System;
using System.Text;
using System.Collections.Specialized;
using Otimiza.Utils;

namespace DALRAREL.Utils
{
    /// <summary>
    /// Construtora de mensagem html.
    /// </summary>
    public class HtmlMessageConstructor
    {
        /// <summary>
        /// Retorna uma header html.
        /// </summary>
        public static string GetRequestHeader(string httpMethod, string rawUrl, NameValueCollection headers, long contentLength)
        {
            string html = "[HTTPMETHOD] [RAWURL] HTTP/1.1\r\n[HEADER]";
            StringBuilder hs = new StringBuilder();
            // Each key gives one line; for a key with several values, the NameValueCollection
            // indexer returns them joined by commas.
            foreach (string key in headers.Keys)
            {
                string value = headers[key];
                hs.Append(string.Format("{0}: {1}\r\n", key, value));
            }
            // A zero or negative length leaves the header out, so 12 adds "Content-Length: 12\r\n"
            // but 0 adds nothing.
            if (contentLength > 0)
                hs.Append(string.Format("Content-Length: {0}\r\n", contentLength));
            // The method and URL replace their tokens before the header block is inserted.
            html = html.Replace("[HTTPMETHOD]", httpMethod);
            html = html.Replace("[RAWURL]", rawUrl);
            html = html.Replace("[HEADER]", hs.ToString());
            return html;
        }

        /// <summary>
        /// Retorna uma mensagem html.
        /// </summary>
        public static string GetRequestMessage(string httpMethod, string rawUrl, NameValueCollection headers, string body, long contentLength)
        {
            return "[HEADER]\r\n\r\n[BODY]".Replace("[HEADER]", HtmlMessageConstructor.GetRequestHeader(httpMethod, rawUrl, headers, contentLength)).Replace("[BODY]", body);
        }

        /// <summary>
        /// Retorna uma mensagem de resposta html.
        /// </summary>
        public static string GetResponseHeader(string status, NameValueCollection headers, long contentLength)
        {
            string html = "HTTP/1.1 [STATUS]\r\n[HEADER]";

            StringBuilder hs = new StringBuilder();
            // Unlike the request header, null headers are accepted here, which leaves only the
            // status line and any Content-Length.
            if (headers != null)
            {
                foreach (string key in headers.Keys)
                {
                    string value = headers[key];
                    hs.Append(string.Format("{0}: {1}\r\n", key, value));
                }
            }
            if (contentLength > 0)
                hs.Append(string.Format("Content-Length: {0}\r\n", contentLength));

            html = html.Replace("[STATUS]", status);
            html = html.Replace("[HEADER]", hs.ToString());
            return html;
        }

        /// <summary>
        /// Retorna uma mensagem de resposta html.
        /// </summary>
        public static string GetResponseMessage(string status, NameValueCollection headers, string body, long contentLength)
        {
            // The body is inserted last, after the header text is already in place.
            return "[HEADER]\r\n\r\n[BODY]".Replace("[HEADER]", HtmlMessageConstructor.GetResponseHeader(status, headers, contentLength)).Replace("[BODY]", body);
        }
    }
}
