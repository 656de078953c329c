/*
 * Static helpers for building request URIs: percent-encoding values, assembling query strings,
 * splitting host names into region and domain, and composing endpoint URIs. Every GetEndpointUri
 * overload ends in the ServiceEndPoint version. That version checks the protocol, may split the
 * domain into region and domain, adds a cache parameter from GetCacheString through
 * CreateRequestParameters, and joins the base URL, object name and query.
 * ConvertEncodingToLowerCase normalises escapes, and AuthorizationData's GetRawUrl uses it before
 * signing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Talberia;

namespace DALRAREL.Utils
{
    public class UriUtil
    {
        /// <summary>
        /// Returns an empty string for null or empty input. Letters, digits and "_-~." pass through
        /// unchanged. Every other character is percent-encoded one char at a time.
        /// </summary>
        public static string UriEncode(string input, bool encodeSlash)
        {
            if (String.IsNullOrEmpty(input))
                return String.Empty;

            StringBuilder result = new StringBuilder();
            for(int i = 0; i < input.Length; i++)
            {
                char ch = input[i];
                if ((ch >= 'A' && ch <= 'Z') ||
                    (ch >= 'a' && ch <= 'z') ||
                    (ch >= '0' && ch <= '9') ||
                    (ch == '_') || (ch == '-') ||
                    (ch == '~') || (ch == '.'))
                {
                    result.Append(ch);
                }
                else if (ch == ' ')
                {
                    // HttpUtility.UrlEncode would turn a space into "+", so UrlPathEncode is used
                    // to get "%20" instead.
                    result.Append(HttpUtility.UrlPathEncode(ch.ToString()));
                }
                else if (ch == '/')
                {
                    // With encodeSlash true, "/" becomes "%2f", which lets a value containing
                    // slashes sit inside a single path segment.
                    if (encodeSlash)
                        result.Append(HttpUtility.UrlEncode(ch.ToString()));
                    else
                        result.Append(ch);
                }
                else
                {
                    // HttpUtility.UrlEncode emits lowercase hex over UTF-8. For example, "=" gives
                    // "%3d" and "é" gives "%c3%a9".
                    result.Append(HttpUtility.UrlEncode(ch.ToString()));
                }
            }
            return result.ToString();
        }

        public static string UriDecode(string input)
        {
            return HttpUtility.UrlDecode(input);
        }

        /// <summary>
        /// Only uppercase hex pairs match, so "%2F" becomes "%2f" and text outside escapes keeps
        /// its case.
        /// </summary>
        public static string ConvertEncodingToLowerCase(string uriString)
        {
            return Regex.Replace(uriString, @"(%[0-9A-F][0-9A-F])",
                c => c.Value.ToLower());
        }

        /// <summary>
        /// Trims each part, drops empty ones and joins the rest with "&amp;", adding "?" unless the
        /// result already starts with one. For example, ("a=1", " ", "b=2") gives "?a=1&amp;b=2",
        /// and all-empty input gives "".
        /// </summary>
        public static string CreateTcpListenerRequestParameters(params string[] parameters)
        {
            if (parameters == null)
                throw new ArgumentNullException("parameters");

            string result = String.Empty;
            List<string> parameterList = new List<string>(parameters);
            for (int i = 0; i < parameterList.Count; i++)
            {
                string parameter = parameterList[i].Trim();
                if (!String.IsNullOrEmpty(parameter))
                {
                    if (result != String.Empty)
                        result += String.Format("&{0}", parameter);
                    else
                        result += parameter;
                }
            }

            if (!result.StartsWith("?") && result.Length > 0)
                result = "?" + result;

            return result;
        }

        /// <summary>
        /// Same joining rules. For example, ("?x=1", "cache=ff") gives "?x=1&amp;cache=ff" with no
        /// second "?".
        /// </summary>
        public static string CreateRequestParameters(params string[] parameters)
        {
            if (parameters == null)
                throw new ArgumentNullException("parameters");

            string result = String.Empty;
            List<string> parameterList = new List<string>(parameters);
            for (int i = 0; i < parameterList.Count; i++)
            {
                string parameter = parameterList[i].Trim();
                if (!String.IsNullOrEmpty(parameter))
                {
                    if (result != String.Empty)
                        result += String.Format("&{0}", parameter);
                    else
                        result += parameter;
                }
            }

            if (!result.StartsWith("?") && result.Length > 0)
                result = "?" + result;

            return result;
        }

        /// <summary>
        /// Builds a string with String.Format after encoding each argument with slashes encoded.
        /// </summary>
        public static string Format(string format, params object[] args)
        {
            string[] parametersEncoded = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                // DateTime values are written as an ISO-style text with a UTC offset instead of
                // being percent-encoded, so their ":" and "+" stay literal.
                if (args[i] is string)
                    parametersEncoded[i] = UriEncode((string) args[i], true);
                else if (args[i] is DateTime)
                    parametersEncoded[i] = ((DateTime) args[i]).ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");
                else
                    parametersEncoded[i] = UriEncode(args[i].ToString(), true);
            }
            return String.Format(format, parametersEncoded);
        }

        /// <summary>
        /// A host with no "-" is all domain. With a "-" but no ".", it is all region. Otherwise the
        /// text splits at the first ".". For example, "ab-c.de.fg" gives region "ab-c" and domain
        /// "de.fg".
        /// </summary>
        public static void SplitRegionAndDomain(string host, out string region, out string domain)
        {
            region = String.Empty;
            domain = String.Empty;
            if (host.IndexOf('-') == -1)
            {
                domain = host;
                return;
            }

            int domainFirstCharAt = host.IndexOf('.');
            if (domainFirstCharAt == -1)
            {
                region = host;
                return;
            }

            region = host.Substring(0, domainFirstCharAt);
            domain = host.Substring(domainFirstCharAt + 1);
        }

        public static void GetHostAndDomainNameFromUri(Uri uri, out string hostName, out string domainName)
        {
            hostName = String.Empty;
            domainName = String.Empty;

            string host = uri.Host;
            // Splits at the first ".". For example, "api.x.y" gives host "api" and domain "x.y". A
            // dotless host leaves the domain empty.
            int hostDomainCharAt = host.IndexOf('.');
            if (hostDomainCharAt == -1)
            {
                hostName = host;
                return;
            }

            hostName = host.Substring(0, hostDomainCharAt);
            domainName = host.Substring(hostDomainCharAt + 1);
        }

        public static string GetHostNameFromUri(Uri uri)
        {
            string hostName;
            string domainName;
            GetHostAndDomainNameFromUri(uri, out hostName, out domainName);
            return hostName;
        }

        public static string GetDomainNameFromUri(Uri uri)
        {
            string hostName;
            string domainName;
            GetHostAndDomainNameFromUri(uri, out hostName, out domainName);
            return domainName;
        }        

        /// <summary>
        /// Defaults preventCache to true, so a cache parameter is appended unless one is present.
        /// </summary>
        public static Uri GetEndpointUri(string protocol, string service, string region, string domain,
                                                string application, string objectName, string requestParameters)
        {
            return GetEndpointUri(protocol, service, region, domain, application, objectName, requestParameters, true);
        }

        public static Uri GetEndpointUri(string protocol, string service, string region, string domain, 
                                                string application, string objectName, string requestParameters, bool preventCache)
        {
            // The domain is split into region and domain only when a service is named and no
            // region was given.
            if (!String.IsNullOrEmpty(domain) && !String.IsNullOrEmpty(service) && String.IsNullOrEmpty(region))
                UriUtil.SplitRegionAndDomain(domain, out region, out domain);
            
            return GetEndpointUri(new ServiceEndPoint(protocol, region, domain), service, application, objectName, requestParameters, preventCache);
        }

        public static Uri GetEndpointUri(ServiceEndPoint endPoint, string service,
                                                string application, string objectName, string requestParameters)
        {
            return GetEndpointUri(endPoint, service, application, objectName, requestParameters, true);
        }

        /// <summary>
        /// Throws for a null endpoint, an empty or unsupported protocol, or an empty objectName.
        /// The domain split writes Region and Domain back into the caller's endPoint object.
        /// </summary>
        public static Uri GetEndpointUri(ServiceEndPoint endPoint, string service, 
                                                string application, string objectName, string requestParameters, bool preventCache)
        {
            if (endPoint == null)
                throw new ArgumentNullException("endPoint");
            if (String.IsNullOrEmpty(endPoint.Protocol))
                throw new ArgumentNullException("endPoint.Protocol");
            // The comparison is case-sensitive, so "HTTP" is rejected.
            if (!endPoint.Protocol.Equals("http") && !endPoint.Protocol.Equals("https") && !endPoint.Protocol.Equals("tcp"))
                throw new ArgumentException("O protocolo deve ser 'http', 'https' ou 'tcp'.", endPoint.Protocol);

            if (!String.IsNullOrEmpty(service) && String.IsNullOrEmpty(endPoint.Region))
            {
                string region;
                string domain;
                UriUtil.SplitRegionAndDomain(endPoint.Domain, out region, out domain);
                endPoint.Region = region;
                endPoint.Domain = domain;
            }
            if (String.IsNullOrEmpty(objectName))
                throw new ArgumentNullException("objectName");

            // The split on "?" and "&" leaves only the name=value pieces, which are checked for an
            // existing cache parameter.
            List<string> parameters = requestParameters.Split(new char[] { '?', '&' }, StringSplitOptions.RemoveEmptyEntries).ToList();

            if (preventCache)
            {
                // Any piece containing "cache=" counts, including names that merely end in
                // "cache".
                if (parameters.Exists(delegate(string s)
                {
                    return s.Contains("cache=");
                }) == false)
                {
                    // For example, "?a=1" becomes "?a=1&cache=1f4", and an empty string becomes
                    // "?cache=1f4".
                    requestParameters = UriUtil.CreateRequestParameters(requestParameters, GetCacheString());
                }
            }

            // The result is the base URL from endPoint.GetUrl, then "/", the object name and the
            // query, in that order.
            return new Uri(String.Format("{0}/{1}{2}", endPoint.GetUrl(service, application), objectName, requestParameters));
        }

        /// <summary>
        /// Produces a value that changes every millisecond, so repeated requests get distinct URIs.
        /// </summary>
        public static string GetCacheString()
        {
            DateTime startMonitoringDate = new DateTime(2016, 1, 1);
            TimeSpan monitoringSpan = InternalDateTime.Now.Subtract(startMonitoringDate);

            // Milliseconds elapsed since a fixed start date, rounded to the nearest whole number.
            long totalMiliseconds = (long)Math.Round(monitoringSpan.TotalMilliseconds);
            // "x2" gives lowercase hex of at least two digits. For example, 10 gives "cache=0a"
            // and 4095 gives "cache=fff".
            return String.Format("cache={0}", totalMiliseconds.ToString("x2"));
        }
    }
}
