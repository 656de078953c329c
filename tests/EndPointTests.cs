/*
 * Checks how service addresses are built and parsed. ServiceEndPoint puts service and region
 * together with a hyphen in the host, trims the application path and leaves out port 443. UriUtil
 * builds endpoint URIs, adds a cache parameter at most once and escapes format arguments. The
 * endpoint collection cycles from a marked start, and ServiceUri tells service hosts from
 * application paths.
 */
using System;
using DALRAREL.Utils;
using Xunit;

namespace DALRAREL.Tests
{
    public class EndPointTests
    {
        [Fact]
        public void ServiceEndPoint_GetUrlAndParse()
        {
            // Service and region join as "svc-sa-east" and the slashes around "/app/" are trimmed;
            // a port of 8080 stays in the URL.
            Assert.Equal("https://svc-sa-east.example.com/app", new ServiceEndPoint("https", "sa-east", "example.com").GetUrl("svc", "/app/"));
            // Port 443 with https is left out, and with no service or application the host is the
            // region and domain alone.
            Assert.Equal("https://sa-east.example.com", new ServiceEndPoint("https", "sa-east", "example.com", 443).GetUrl(null, null));
            Assert.Equal("http://svc-sa-east.example.com:8080/app", new ServiceEndPoint("http", "sa-east", "example.com", 8080).GetUrl("svc", "app"));

            // Parsing keeps the whole first label as Region; GetServiceFromRegion returns the part
            // before the hyphen, and ToString drops the path.
            ServiceEndPoint parsed = ServiceEndPoint.Parse(new Uri("http://svc-sa-east.example.com:8080/obj"));
            Assert.Equal("svc-sa-east", parsed.Region);
            Assert.Equal("example.com", parsed.Domain);
            Assert.Equal("svc", parsed.GetServiceFromRegion());
            Assert.Equal("http://svc-sa-east.example.com:8080", parsed.ToString());
        }

        [Fact]
        public void UriUtil_GetEndpointUriSplitsDomainAndAddsCacheOnce()
        {
            // An empty region takes "sa-east" from the domain. With no cache parameter in the
            // query, one is appended after "&"; its value changes, so only the start is compared.
            Uri uri = UriUtil.GetEndpointUri("https", "svc", string.Empty, "sa-east.example.com", "app", "obj", "?a=1");
            Assert.StartsWith("https://svc-sa-east.example.com/app/obj?a=1&cache=", uri.ToString());

            // A query that already holds cache is left as it is, and false as the last argument
            // adds no cache parameter.
            Uri cached = UriUtil.GetEndpointUri("http", "svc", "sa-east", "example.com", null, "obj", "?cache=1");
            Assert.Equal("http://svc-sa-east.example.com/obj?cache=1", cached.ToString());
            Assert.Equal("http://svc-sa-east.example.com/obj", UriUtil.GetEndpointUri("http", "svc", "sa-east", "example.com", null, "obj", string.Empty, false).ToString());

            // An ftp scheme is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => UriUtil.GetEndpointUri("ftp", "svc", "sa-east", "example.com", null, "obj", string.Empty));
        }

        [Fact]
        public void UriUtil_FormatEncodesArguments()
        {
            // Arguments are escaped with lower-case hex (space %20, slash %2f, ampersand %26),
            // while the slashes of the format itself stay.
            Assert.Equal("/obj/a%20b%2fc%26/5", UriUtil.Format("/obj/{0}/{1}", "a b/c&", 5));
        }

        [Fact]
        public void ServiceEndPointCollection_VisitsEachEndPointOnce()
        {
            ServiceEndPointCollection endPoints = new ServiceEndPointCollection();
            endPoints.Add(new ServiceEndPoint("https", "a-1", "example.com"));
            endPoints.Add(new ServiceEndPoint("https", "b-1", "example.com"));
            endPoints.Add(new ServiceEndPoint("https", "c-1", "example.com"));
            // One move makes b-1 current, and MarkStartEndPoint records it as the start. The next
            // moves go to c-1, then wrap to a-1. The move back to b-1 returns false, but b-1 is
            // still made current.
            endPoints.MoveServiceEndPointNext();
            endPoints.MarkStartEndPoint();

            Assert.True(endPoints.MoveServiceEndPointNext());
            Assert.Equal("c-1", endPoints.GetServiceEndPoint().Region);
            Assert.True(endPoints.MoveServiceEndPointNext());
            Assert.Equal("a-1", endPoints.GetServiceEndPoint().Region);
            Assert.False(endPoints.MoveServiceEndPointNext());
            Assert.Equal("b-1", endPoints.GetServiceEndPoint().Region);
        }

        [Fact]
        public void ServiceUri_ParsesServiceHostAndApplicationPath()
        {
            // A hyphenated host with root path "/" is a service URI: the label before the hyphen
            // is the service and the rest is the region.
            ServiceUri service = ServiceUri.Parse(new Uri("https://svc-sa-east.example.com/obj?x=1"), "/");
            Assert.Equal(ServiceUriType.Service, service.ServiceType);
            Assert.Equal("svc", service.Service);
            Assert.Equal("sa-east", service.Region);
            Assert.Equal("example.com", service.Domain);
            Assert.Equal("https://svc-sa-east.example.com/obj?x=1", service.ToString());

            // With application path "/app/" and a host without a service, the path segment gives
            // the application name.
            ServiceUri application = ServiceUri.Parse(new Uri("http://sa-east.example.com:8080/app/obj"), "/app/");
            Assert.Equal(ServiceUriType.Application, application.ServiceType);
            Assert.Equal("app", application.Application);
            Assert.Equal("sa-east", application.Region);
            Assert.Equal("http://sa-east.example.com:8080/app/obj", application.ToString());

            // A host without a hyphen takes its first label as the region. "svc-local" still
            // yields service "svc", and localhost under "/app" reads as the region.
            ServiceUri noHyphen = ServiceUri.Parse(new Uri("http://example.com/obj"), "/");
            Assert.Equal("example", noHyphen.Region);
            Assert.Equal("http://example.com/obj", noHyphen.ToString());
            Assert.Equal("svc", ServiceUri.Parse(new Uri("http://svc-local/obj"), "/").Service);
            Assert.Equal("localhost", ServiceUri.Parse(new Uri("http://localhost:8080/app/obj"), "/app").Region);
        }
    }
}
