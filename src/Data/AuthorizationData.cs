/*
 * Parses and builds HTTP Authorization header values of the form "scheme credential" and signs
 * requests with HMAC. Incoming headers enter through GetAuthorizationData, which checks the scheme
 * name and hands the credential to one of two parsers that fill access key and signature. Outgoing
 * requests start from Create, then ComputeAuthorization builds the string to sign, signs it with
 * the secret key and formats the header, so the secret key must be set before that call. The
 * scheme name array and AuthorizationServicesEnum are tied by index in both directions. The same
 * object serves as its own IIdentity and IPrincipal, named by its access key.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.IO;
using DALRAREL.Utils;
using System.Security.Principal;
using Talberia;

namespace DALRAREL.Data
{
    /// <summary>
    /// The implicit public constructor leaves every field null except ContextId; the static
    /// GetAuthorizationData and Create methods are what fill the fields.
    /// </summary>
    public class AuthorizationData : IIdentity, IPrincipal, IPrincipalContextId
    {
        private string _authorizationHeader;
        private AuthorizationServicesEnum _authorizationService;
        private string _accessKey;
        /// <summary>
        /// Header parsing never fills this field. Set it through Create or the SecretKey setter
        /// before ComputeAuthorization, because ComputeSignature turns it into UTF-8 bytes for the
        /// HMAC key.
        /// </summary>
        private string _secretKey;
        private string _signature;

        /// <summary>
        /// Same layout as the "R" pattern but with milliseconds added. GetUtcDateTimeFromXOtmDate
        /// tries this layout first.
        /// </summary>
        private const string DATETIME_FORMAT = "ddd, dd MMM yyyy HH':'mm':'ss.fff 'GMT'";
        /// <summary>
        /// Order matters: an enum value cast to int indexes this array in GetAuthorizationHeader,
        /// and GetAuthorizationServiceEnum casts an index back to the enum. Reordering either side
        /// breaks both.
        /// </summary>
        private static string[] _authorizationServicesAllowed = new string[] { "OWS", "OWS2", "OWT", "OTM" };
        /// <summary>
        /// Day and month names in x-otm-date values are parsed with English names.
        /// </summary>
        private static CultureInfo _cultureUS = new CultureInfo("en-US");

        public static string[] AuthorizationServicesAllowed
        {
            get { return _authorizationServicesAllowed; }
        }

        public string AuthorizationHeader
        {
            get { return _authorizationHeader; }
        }

        public AuthorizationServicesEnum AuthorizationService
        {
            get { return _authorizationService; }
        }

        public string AccessKey
        {
            get { return _accessKey; }
        }

        public string SecretKey
        {
            get { return _secretKey; }
            set { _secretKey = value; }
        }

        public string Signature
        {
            get { return _signature; }
        }

        /// <summary>
        /// Maps a scheme name to the enum through its position in _authorizationServicesAllowed.
        /// For example, "owt" matches "OWT" at index 2 and is cast to the enum from that index.
        /// </summary>
        protected static AuthorizationServicesEnum GetAuthorizationServiceEnum(string authorizationService)
        {
            for(int i = 0; i < _authorizationServicesAllowed.Length; i++)
            {
                // The comparison ignores case, so "ows2" and "OWS2" give the same result. The
                // first match wins.
                if (_authorizationServicesAllowed[i].Equals(authorizationService, StringComparison.CurrentCultureIgnoreCase))
                    return (AuthorizationServicesEnum)i;
            }
            // Any unknown name falls back to OWS. GetAuthorizationData rejects unknown names
            // before calling this, so that path never reaches the fallback.
            return AuthorizationServicesEnum.OWS;
        }

        /// <summary>
        /// Returns null when the header is empty, has no space, names an unknown scheme, has an
        /// empty credential, or has a decoded credential without a colon. Invalid Base64 for the
        /// non-OWS schemes instead throws FormatException out of DecodeBase64. The secret key is
        /// left null.
        /// </summary>
        public static AuthorizationData GetAuthorizationData(string authorizationHeader)
        {
            if (String.IsNullOrEmpty(authorizationHeader))
                return null;

            // "OWS OTMaccessKey:OTMsignature" 
            // Base64("OWS OTMaccessKey:OTMsignature")
            // "OWS2 Base64("OTMaccessKey:OTMsignature")"
            string[] authServiceArray = authorizationHeader.Split(new char[] { ' ' }, 2);
            // The split stops at the first space, so "OWS2 a b" gives "OWS2" and "a b". A header
            // with no space gives one element and is rejected.
            if (authServiceArray.Length != 2)
                return null;

            // Counts the allowed names matching the scheme without regard to case. Zero matches
            // means an unsupported scheme.
            if(_authorizationServicesAllowed.Where(delegate(string s)
            {
                return s.Equals(authServiceArray[0], StringComparison.CurrentCultureIgnoreCase);
            }).Count() == 0)
            {
                return null;
            }

            AuthorizationData authorizationData = new AuthorizationData();
            authorizationData._authorizationHeader = authorizationHeader;
            authorizationData._authorizationService = GetAuthorizationServiceEnum(authServiceArray[0]);

            string authorizationValue = authServiceArray[1];
            // Catches headers that end right after the space, such as "OWS ", where the split
            // still yields two parts but the second is empty.
            if (String.IsNullOrEmpty(authorizationValue))
                return null;

            // OWS takes its credential as plain text. The other three schemes carry it
            // Base64-encoded.
            switch (authorizationData._authorizationService)
            {
                case AuthorizationServicesEnum.OWS:
                    if (!GetAuthorizationDataOWS(authorizationData, authorizationValue))
                        return null;
                    break;
                case AuthorizationServicesEnum.OWS2:
                case AuthorizationServicesEnum.OWT:
                case AuthorizationServicesEnum.OTM:
                    if (!GetAuthorizationDataOWS2(authorizationData, authorizationValue))
                        return null;
                    break;
            }

            return authorizationData;
        }

        /// <summary>
        /// Splits the plain credential at its first colon, so the signature may itself contain
        /// colons. This parser never rejects input.
        /// </summary>
        private static bool GetAuthorizationDataOWS(AuthorizationData auth, string authorizationValue)
        {
            // OWS
            // -----------------------------------
            // "OTMaccessKey:OTMsignature" 
            // "OTMsignature"
            // Base64("OTMaccessKey:OTMsignature")
            // Base64("OTMsignature")

            string[] accessKeySignature = authorizationValue.Split(new char[] { ':' }, 2);
            if (accessKeySignature.Length == 2)
            {
                auth._accessKey = accessKeySignature[0];
                auth._signature = accessKeySignature[1];
            }
            else
            {
                // With no colon, the whole value is the signature and the access key becomes
                // empty. For example, "sig" gives key "" and signature "sig".
                // GetAuthorizationHeader rebuilds the same "OWS sig" form for an empty key.
                auth._accessKey = String.Empty;
                auth._signature = accessKeySignature[0];
            }

            return true;
        }

        /// <summary>
        /// Decodes the Base64 credential as UTF-8 before splitting it. For example, Base64 of "k:s"
        /// gives access key "k" and signature "s".
        /// </summary>
        private static bool GetAuthorizationDataOWS2(AuthorizationData auth, string authorizationData)
        {
            // OWS2, OWT, OTM
            // -----------------------------------
            // Base64("OTMaccessKey:OTMsignature")

            // OWS2 Base64("OTMaccessKey:OTMsignature")
            // OWT Base64("OTMaccessKey:OTMsignature")
            // OTM Base64("OTMaccessKey:OTMsignature")

            authorizationData = DecodeBase64(authorizationData);
            string[] accessKeySignature = authorizationData.Split(new char[] { ':' }, 2);
            // The decoded text must contain a colon. Without one this returns false, and
            // GetAuthorizationData then returns null.
            if (accessKeySignature.Length != 2)
                return false;

            auth._accessKey = accessKeySignature[0];
            auth._signature = accessKeySignature[1];

            return true;
        }

        /// <summary>
        /// Builds the object used to sign outgoing requests. Signature and header stay null until
        /// ComputeAuthorization runs.
        /// </summary>
        public static AuthorizationData Create(AuthorizationServicesEnum authorizationService, string accessKey, string secretKey)
        {
            AuthorizationData authorizationData = new AuthorizationData();
            authorizationData._authorizationService = authorizationService;
            authorizationData._accessKey = accessKey;
            authorizationData._secretKey = secretKey;
            return authorizationData;
        }

        /// <summary>
        /// The three steps must run in this order: the header embeds the signature, and the
        /// signature covers the string to sign. Each call overwrites the previous signature and
        /// header.
        /// </summary>
        public void ComputeAuthorization(string httpMethod, Uri endpointUri, string contentType, string contentHash, string xotmdate, string xotmsession)
        {
            string stringToSign = GetStringToSign(httpMethod, endpointUri, contentType, contentHash, xotmdate, xotmsession);

            _signature = ComputeSignature(_authorizationService, stringToSign, _secretKey);
            _authorizationHeader = GetAuthorizationHeader(_authorizationService, _accessKey, _signature);
        }

        /// <summary>
        /// Throws ArgumentNullException for an empty method, a null URI or an empty date. Null
        /// contentType and contentHash are concatenated as empty text.
        /// </summary>
        private string GetStringToSign(string httpMethod, Uri endpointUri, string contentType, string contentHash, string xotmdate, string xotmsession)
        {
            if (String.IsNullOrEmpty(httpMethod))
                throw new ArgumentNullException("httpMethod");
            if (endpointUri == null)
                throw new ArgumentNullException("endpointUri");
            if (String.IsNullOrEmpty(xotmdate))
                throw new ArgumentNullException("xotmdate");

            string stringToSign = null;
            string rawUrl = GetRawUrl(endpointUri);
            // The OTM scheme signs a shorter layout that leaves out content type and the session
            // header, so xotmsession has no effect for it.
            if (this.AuthorizationService == AuthorizationServicesEnum.OTM)
            {
                // Example: "GET", "/a/b", date D and an empty hash give "GET\n/a/b\nD\n".
                stringToSign = httpMethod + "\n" +
                               rawUrl + "\n" +
                               xotmdate + "\n" +
                               contentHash;
            }
            else
            {
                string canonicalizedOtmHeaders = GetCanonicalizedOtmHeaders(xotmdate, xotmsession);
                // Always empty, so this layout always carries an empty line in that position.
                string canonicalizedHeaders = String.Empty;

                // The OTM header block already ends in "\n", so rawUrl follows it directly.
                // Example: GET, empty hash and type, date D and no session give
                // "GET\n\n\n\nx-otm-date:D\n/a/b".
                stringToSign = httpMethod + "\n" +
                                        contentHash + "\n" +
                                        contentType + "\n" +
                                        canonicalizedHeaders + "\n" +
                                        canonicalizedOtmHeaders + rawUrl;
            }

            return stringToSign;
        }


        /// <summary>
        /// HMAC over the UTF-8 bytes of stringToSign, returned as Base64. OWS uses HMAC-SHA1, which
        /// gives 28 Base64 characters. The other three schemes use HMAC-SHA256, which gives 44.
        /// </summary>
        public static string ComputeSignature(AuthorizationServicesEnum authorizationService, string stringToSign, string secretKey)
        {
            if (String.IsNullOrEmpty(stringToSign))
                throw new ArgumentNullException("stringToSign");

            byte[] byteToSign = Encoding.UTF8.GetBytes(stringToSign);
            string result = String.Empty;
            // A null secret key makes Encoding.UTF8.GetBytes throw ArgumentNullException, so the
            // key must be set before signing.
            byte[] keyBytes = Encoding.UTF8.GetBytes(secretKey);

            switch (authorizationService)
            {
                case AuthorizationServicesEnum.OWS:
                    System.Security.Cryptography.KeyedHashAlgorithm algorithm =
                        System.Security.Cryptography.KeyedHashAlgorithm.Create("HMACSHA1");
                    algorithm.Key = keyBytes;
                    result = Convert.ToBase64String(algorithm.ComputeHash(byteToSign));
                    break;
                case AuthorizationServicesEnum.OWS2:
                case AuthorizationServicesEnum.OWT:
                case AuthorizationServicesEnum.OTM:
                    System.Security.Cryptography.HMACSHA256 hmacsha = new System.Security.Cryptography.HMACSHA256(keyBytes);
                    result = Convert.ToBase64String(hmacsha.ComputeHash(byteToSign));
                    break;
            }
            // An enum value outside the four listed cases leaves the result as an empty string.
            return result;
        }

        /// <summary>
        /// The inverse of the parsers in GetAuthorizationData: parsing the returned value gives
        /// back the same access key and signature.
        /// </summary>
        public static string GetAuthorizationHeader(AuthorizationServicesEnum authorizationService, string accessKey, string signature)
        {
            // Authorization:authScheme accessKey + ':' + signature
            // Authorization:OWS OTMaccessKey:OTMsignature
            // Authorization:OWS OTMsignature
            // Authorization:OWS2 Base64(OTMaccessKey:OTMsignature)

            string result = String.Empty;

            switch (authorizationService)
            {
                case AuthorizationServicesEnum.OWS:
                    // An empty access key gives the colon-less form "OWS sig", which
                    // GetAuthorizationDataOWS reads back with an empty key.
                    if (String.IsNullOrEmpty(accessKey))
                        result = _authorizationServicesAllowed[(int)authorizationService] + " " + signature;
                    else
                        result = _authorizationServicesAllowed[(int)authorizationService] + " " + accessKey + ':' + signature;
                    break;
                case AuthorizationServicesEnum.OWS2:
                case AuthorizationServicesEnum.OWT:
                case AuthorizationServicesEnum.OTM:
                    // Key and signature are joined with a colon and Base64-encoded as UTF-8, which
                    // matches the decoding in GetAuthorizationDataOWS2.
                    result = _authorizationServicesAllowed[(int)authorizationService] + " " + EncodeBase64(accessKey + ':' + signature);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Emits lowercase "name:value\n" lines in name order. "x-otm-date" sorts before
        /// "x-otm-session", so the fixed order here is already lexicographic.
        /// </summary>
        public static string GetCanonicalizedOtmHeaders(string xotmdate, string xotmsession)
        {
            if (String.IsNullOrEmpty(xotmdate))
                throw new ArgumentNullException("xotmdate");

            // CanonicalizedHeaders <- SortedCollectionOfAllOtmHeadersLexicographicallyByHeaderName
            // OtmHeader -> LowercaseHeaderName + ':' + HeaderValue + '\n'

            // x-otm-date:[date] \n
            // [x-otm-session:[security token] \n ]

            string result = String.Empty;
            result = result + "x-otm-date:" + xotmdate + '\n';
            // The session line appears only for a non-empty token. A missing token therefore
            // changes the string to sign rather than adding an empty line.
            if (!String.IsNullOrEmpty(xotmsession))
                result = result + "x-otm-session:" + xotmsession + '\n';

            return result;
        }

        /// <summary>
        /// Path plus query, with percent-escapes lowercased so both ends sign the same text. For
        /// example, "?q=%3D" becomes "?q=%3d".
        /// </summary>
        public static string GetRawUrl(Uri endpointUri)
        {
            if (endpointUri == null)
                throw new ArgumentNullException("endpointUri");
            // /servico/objeto/acao
            // /servico/objeto/acao?params=paramvalue
            return UriUtil.ConvertEncodingToLowerCase(endpointUri.AbsolutePath + endpointUri.Query);
        }

        /// <summary>
        /// Uses the "R" pattern without milliseconds. GetUtcDateTimeFromXOtmDate accepts this form
        /// as its second attempt.
        /// </summary>
        public static string GetXOtmDate()
        {
            return InternalDateTime.UtcNow.ToString("R");
        }

        public static DateTime GetUtcDateTimeFromXOtmDate(string xotmdate)
        {
            DateTime dtResult;

            // Tries the millisecond layout with English names first, then "R". Both attempts
            // adjust the result to UTC.
            if (!DateTime.TryParseExact(xotmdate, DATETIME_FORMAT, _cultureUS, DateTimeStyles.AdjustToUniversal, out dtResult) &&
                !DateTime.TryParseExact(xotmdate, "R", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out dtResult))
            {
                // DateTime.MinValue marks an unparseable or null date, so callers must test for it
                // instead of catching an exception.
                dtResult = DateTime.MinValue;
            }
            return dtResult;
        }

        /// <summary>
        /// UTF-8 text to Base64. DecodeBase64 reverses it.
        /// </summary>
        public static string EncodeBase64(string plainText)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
        }

        public static string DecodeBase64(string base64EncodedData)
        {
            // Convert.FromBase64String throws FormatException on input that is not valid Base64.
            var base64EncodedBytes = Convert.FromBase64String(base64EncodedData);
            return Encoding.UTF8.GetString(base64EncodedBytes);
        }

        #region IPrincipal Members

        /// <summary>
        /// The principal is named by the access key, which is empty for colon-less OWS credentials.
        /// </summary>
        public string Name
        {
            get { return this._accessKey; }
        }

        public string AuthenticationType
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// Always false: the object only carries credentials and never marks itself as verified.
        /// </summary>
        public bool IsAuthenticated
        {
            get { return false; }
        }

        /// <summary>
        /// The object is its own identity.
        /// </summary>
        public IIdentity Identity
        {
            get { return this; }
        }

        /// <summary>
        /// No roles are held, so every check returns false.
        /// </summary>
        public bool IsInRole(string role)
        {
            return false;
        }
        #endregion

        #region IPrincipalContextId Members
        /// <summary>
        /// Each instance gets a fresh Guid when constructed. The setter lets a caller impose
        /// another one.
        /// </summary>
        private Guid _contextId = Guid.NewGuid();
        public Guid ContextId { get { return _contextId; } set { _contextId = value; } }
        #endregion
    }
}
