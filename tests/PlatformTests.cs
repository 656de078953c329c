/*
 * Checks the raw HTTP text builder, the operating system information read through ManagementClass,
 * and the parsing of bracketed platform strings.
 */
using System;
using System.Collections.Specialized;
using DALRAREL.Utils;
using Xunit;

namespace DALRAREL.Tests
{
    public class PlatformTests
    {
        [Fact]
        public void HtmlMessageConstructor_WritesRequestAndResponse()
        {
            NameValueCollection headers = new NameValueCollection();
            headers.Add("Host", "example.com");
            headers.Add("Content-Type", "text/plain");

            // Headers keep the order in which they were added, and Content-Length comes from the
            // given length. A blank line and one more CRLF come before the body.
            Assert.Equal("POST /obj?x=1 HTTP/1.1\r\nHost: example.com\r\nContent-Type: text/plain\r\nContent-Length: 5\r\n\r\n\r\ncorpo",
                HtmlMessageConstructor.GetRequestMessage("POST", "/obj?x=1", headers, "corpo", 5));
            Assert.Equal("HTTP/1.1 200 OK\r\nHost: example.com\r\nContent-Type: text/plain\r\nContent-Length: 5\r\n\r\n\r\ncorpo",
                HtmlMessageConstructor.GetResponseMessage("200 OK", headers, "corpo", 5));
            // Null headers with zero length give only the status line and the separators.
            Assert.Equal("HTTP/1.1 204 No Content\r\n\r\n\r\n", HtmlMessageConstructor.GetResponseMessage("204 No Content", null, string.Empty, 0));
        }

        [Fact]
        public void OperatingSystemInfo_HoldsRunningSystem()
        {
            OperatingSystemInfo info = new OperatingSystemInfo();
            // CSName holds the machine name and is compared without regard to case.
            Assert.Equal(Environment.MachineName, info["CSName"], ignoreCase: true);
            Assert.False(string.IsNullOrEmpty(info["Caption"]));
        }

        [Fact]
        public void GetPlatformInfo_ReadsEachPart()
        {
            // Each bracket holds a name and a version separated by a space; the device bracket
            // holds the model followed by the serial in parentheses.
            PlatformInfo info = PlatformInfo.GetPlatformInfo("[App 1.2] [Android 13] [Moto G (ABC123)]");
            Assert.Equal("App", info.ApplicationName);
            Assert.Equal("1.2", info.ApplicationVersion);
            Assert.Equal("Android", info.OperatingSystemName);
            Assert.Equal("13", info.OperatingSystemVersion);
            Assert.Equal("Moto G", info.DeviceModel);
            Assert.Equal("ABC123", info.DeviceSerial);

            // Empty input gives empty strings rather than null.
            PlatformInfo empty = PlatformInfo.GetPlatformInfo(string.Empty);
            Assert.Equal(string.Empty, empty.ApplicationName);
            Assert.Equal(string.Empty, empty.OperatingSystemName);
            Assert.Equal(string.Empty, empty.DeviceModel);
        }
    }
}
