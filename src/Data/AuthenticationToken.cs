/*
 * Holds one token string, read and written through a public property.
 */
using System.Xml.Serialization;

namespace DALRAREL.Data
{
    public class AuthenticationToken
    {
        public string Token { get; set; }
    }
}
