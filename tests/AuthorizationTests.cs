/*
 * Checks how authorization headers are signed and read back, the X-Otm date format and the content
 * hash. Sign builds the data from one fixed key and secret over one fixed URI, content type, body
 * hash and date, so each scheme's header is the same text on every run. The reading tests take
 * such headers apart and compare the signature with one recomputed from the expected string to
 * sign.
 */
using System;
using System.Text;
using DALRAREL.Data;
using Xunit;

namespace DALRAREL.Tests
{
    public class AuthorizationTests
    {
        /// <summary>
        /// A fixed date keeps every signature in these tests the same on each run.
        /// </summary>
        private const string DATE = "Fri, 11 Dec 2026 06:00:00 GMT";
        /// <summary>
        /// The query holds an encoded slash, %2F, which the expected string to sign in
        /// GetAuthorizationData_ReadsSignedHeaderBack carries as %2f.
        /// </summary>
        private static readonly Uri _uri = new Uri("http://svc-sa-east.example.com/obj/acao?q=a%2Fb");

        /// <summary>
        /// Signs with content type "application/json", body hash "abc" and DATE; the session is
        /// passed as given and is null for OTM.
        /// </summary>
        private static AuthorizationData Sign(AuthorizationServicesEnum service, string method, string session)
        {
            AuthorizationData data = AuthorizationData.Create(service, "key", "secret");
            data.ComputeAuthorization(method, _uri, "application/json", "abc", DATE, session);
            return data;
        }

        [Fact]
        public void ComputeAuthorization_SignsWithEachScheme()
        {
            // Assinaturas calculadas fora do .NET com HMAC-SHA1 e HMAC-SHA256 sobre o texto a assinar.
            Assert.Equal("OWS key:KmoB176ZOolfMYYSL/81F68CpuY=", Sign(AuthorizationServicesEnum.OWS, "GET", "tok").AuthorizationHeader);
            Assert.Equal("OWS2 a2V5OmUvZmZzUnZrS2ljS3VWVHlOT0NXbm5xcmFES1F0U24rdjlOeU5YbElsNGM9", Sign(AuthorizationServicesEnum.OWS2, "GET", "tok").AuthorizationHeader);
            Assert.Equal("OTM a2V5OkE4bmx6ZFZ3VFNmVjE3NUhKV3VvRTI1ZDJRcktWdklaOGR2UVQ2MVEwTlU9", Sign(AuthorizationServicesEnum.OTM, "POST", null).AuthorizationHeader);
            // A null content type, hash, date and session make ComputeAuthorization throw
            // ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => AuthorizationData.Create(AuthorizationServicesEnum.OWS, "key", "secret").ComputeAuthorization("GET", _uri, null, null, null, null));
        }

        [Fact]
        public void GetAuthorizationData_ReadsSignedHeaderBack()
        {
            AuthorizationData read = AuthorizationData.GetAuthorizationData(Sign(AuthorizationServicesEnum.OTM, "POST", null).AuthorizationHeader);

            Assert.Equal(AuthorizationServicesEnum.OTM, read.AuthorizationService);
            Assert.Equal("key", read.AccessKey);
            // The expected OTM string to sign joins method, path with query, date and body hash
            // with newlines, and it has no content type even though the header was signed with
            // one.
            string stringToSign = "POST\n/obj/acao?q=a%2fb\n" + DATE + "\nabc";
            Assert.Equal(AuthorizationData.ComputeSignature(AuthorizationServicesEnum.OTM, stringToSign, "secret"), read.Signature);
        }

        [Fact]
        public void GetAuthorizationData_SplitsOwsAndRefusesInvalidHeaders()
        {
            // The scheme matches without regard to case, and the OWS value splits at the colon
            // into access key and signature.
            AuthorizationData ows = AuthorizationData.GetAuthorizationData("ows key:sig");
            Assert.Equal(AuthorizationServicesEnum.OWS, ows.AuthorizationService);
            Assert.Equal("key", ows.AccessKey);
            Assert.Equal("sig", ows.Signature);
            // With no colon, the whole value is the signature and the access key is empty, not
            // null.
            AuthorizationData signatureOnly = AuthorizationData.GetAuthorizationData("OWS sig");
            Assert.Equal(string.Empty, signatureOnly.AccessKey);
            Assert.Equal("sig", signatureOnly.Signature);

            // Null comes back for an unknown scheme, for an empty or missing value, and for an
            // OWS2 value whose base64 text holds no colon.
            Assert.Null(AuthorizationData.GetAuthorizationData("Basic a2V5OnNpZw=="));
            Assert.Null(AuthorizationData.GetAuthorizationData("OWS "));
            Assert.Null(AuthorizationData.GetAuthorizationData("OWS"));
            Assert.Null(AuthorizationData.GetAuthorizationData("OWS2 " + Convert.ToBase64String(Encoding.UTF8.GetBytes("semdoispontos"))));
        }

        [Fact]
        public void XOtmDate_ReadsBackAndRefusesText()
        {
            // A date written by GetXOtmDate reads back within one minute of now, milliseconds are
            // kept, and text that is not a date gives DateTime.MinValue instead of an exception.
            DateTime read = AuthorizationData.GetUtcDateTimeFromXOtmDate(AuthorizationData.GetXOtmDate());
            Assert.InRange(DateTime.UtcNow - read, TimeSpan.Zero, TimeSpan.FromMinutes(1));
            Assert.Equal(new DateTime(2026, 12, 11, 6, 0, 0, 123), AuthorizationData.GetUtcDateTimeFromXOtmDate("Fri, 11 Dec 2026 06:00:00.123 GMT"));
            Assert.Equal(DateTime.MinValue, AuthorizationData.GetUtcDateTimeFromXOtmDate("não é data"));
        }

        [Fact]
        public void CalculateFenterixHash_IsSha1ByDefaultAndMd5ForOAuth()
        {
            byte[] content = Encoding.ASCII.GetBytes("abc");
            // For the same bytes, OTM gives the 28-character base64 SHA-1 digest and OAuth gives
            // the 24-character base64 MD5 digest.
            Assert.Equal("qZk+NkcGgWq6PiVxeFDCbJzQ2J0=", Hash.CalculateFenterixHash(content, AuthorizationServicesEnum.OTM));
            Assert.Equal("kAFQmDzST7DWlj99KOF/cg==", Hash.CalculateFenterixHash(content, AuthorizationServicesEnum.OAuth));
        }
    }
}
