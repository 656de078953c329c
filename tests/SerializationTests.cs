/*
 * Checks that SerializationUtil round-trips an object through JSON and XML and fails on truncated
 * text, and that ConvertUtil.ChangeType turns text into typed values.
 */
using System;
using System.Globalization;
using DALRAREL.Data;
using DALRAREL.Utils;
using Xunit;

namespace DALRAREL.Tests
{
    public class SerializationTests
    {
        private static LoginResponse NewLogin()
        {
            // The ampersand and the accented letter test escaping: XML writes & as &amp;, while
            // JSON leaves both as they are.
            return new LoginResponse() { Login = "joao", EmpresaNome = "Empresa & Cia", UsuarioNome = "João" };
        }

        [Fact]
        public void Serialize_LoginResponseRoundTripsInJsonAndXml()
        {
            string json = SerializationUtil.Serialize(NewLogin(), SerializationTypes.JSON);
            // The null EmpresaCnpj is left out of both outputs, and the XML has no declaration,
            // namespaces or indentation.
            Assert.Equal("{\"Login\":\"joao\",\"EmpresaNome\":\"Empresa & Cia\",\"UsuarioNome\":\"João\"}", json);
            string xml = SerializationUtil.Serialize(NewLogin(), SerializationTypes.XML);
            Assert.Equal("<LoginResponse><Login>joao</Login><EmpresaNome>Empresa &amp; Cia</EmpresaNome><UsuarioNome>João</UsuarioNome></LoginResponse>", xml);

            foreach (string text in new string[] { json, xml })
            {
                // Called without a format, the generic Deserialize reads both the JSON and the XML
                // text.
                LoginResponse read = SerializationUtil.Deserialize<LoginResponse>(text);
                Assert.Equal("joao", read.Login);
                Assert.Equal("Empresa & Cia", read.EmpresaNome);
                Assert.Null(read.EmpresaCnpj);
                Assert.Equal("João", read.UsuarioNome);
            }
            Assert.Equal("joao", ((LoginResponse)SerializationUtil.Deserialize(xml, typeof(LoginResponse), SerializationTypes.XML)).Login);
        }

        [Fact]
        public void Deserialize_MalformedTextThrowsSerializationException()
        {
            // Truncated JSON is wrapped in a SerializationException that keeps the input text;
            // unclosed XML throws the same type.
            SerializationException json = Assert.Throws<SerializationException>(() => SerializationUtil.Deserialize<LoginResponse>("{\"Login\":"));
            Assert.Equal("{\"Login\":", json.Input);
            Assert.Throws<SerializationException>(() => SerializationUtil.Deserialize<LoginResponse>("<LoginResponse><Login>"));
        }

        [Fact]
        public void ChangeType_ConvertsTextToType()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // pt-BR uses a comma as its decimal separator, so reading "1234.5" as 1234.5 shows
            // that the conversion does not follow the current culture; the culture is restored in
            // finally.
            CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
            try
            {
                // Null gives the type's default value, 0 for int and null for string, and "1"
                // reads as true.
                Assert.Equal(0, ConvertUtil.ChangeType(null, typeof(int)));
                Assert.Null(ConvertUtil.ChangeType(null, typeof(string)));
                Assert.Equal(true, ConvertUtil.ChangeType("1", typeof(bool)));
                Assert.Equal(false, ConvertUtil.ChangeType("False", typeof(bool)));
                Assert.Equal(AuthorizationServicesEnum.OTM, ConvertUtil.ChangeType("OTM", typeof(AuthorizationServicesEnum)));
                Assert.Equal(new Guid("0f8fad5b-d9cb-469f-a165-70867728950e"), ConvertUtil.ChangeType("0f8fad5b-d9cb-469f-a165-70867728950e", typeof(Guid)));
                Assert.Equal(1234.5m, ConvertUtil.ChangeType("1234.5", typeof(decimal)));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
