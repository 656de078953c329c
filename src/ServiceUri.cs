using System;

namespace DALRAREL
{
    /// <summary>
    /// Define uma url de serviço.
    /// </summary>
    public class ServiceUri
    {
        /// <summary>
        /// GetPort supplies its own leading colon, so the template has no separator between
        /// [DOMAIN] and [PORT].
        /// </summary>
        private static string _URI = "[SCHEME]://[SERVICEREGION].[DOMAIN][PORT][PATHANDQUERY]";

        /// <summary>
        /// Propriedade que indica se a solicitação foi direcionada para um serviço do service repository ou 
        /// bien direcionada direito a um serviço pois a solicitação foi através de um aplicativo comum.
        /// </summary>
        public ServiceUriType ServiceType { get; set; }

        /// <summary>
        /// Propriedade para retornar o esquema http ou https.
        /// </summary>
        public string Scheme { get; set; }

        /// <summary>
        /// Propriedade que contem o nome do serviço.
        /// </summary>
        public string Service { get; set; }

        /// <summary>
        /// Propriedade que contendo a parte da url que especifica a região com este formato xxxx-xx.
        /// </summary>
        public string Region { get; set; }

        /// <summary>
        /// Propriedade para definir o domínio do serviço.
        /// </summary>
        public string Domain { get; set; }

        /// <summary>
        /// Propriedade para retornar a porta do serviço.
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Propriedade que contem o aplicativo ao qual o serviço sera redirecionado.
        /// </summary>
        public string Application { get; set; }

        /// <summary>
        /// Propriedade que contem o query string e o path da action a ser executada.
        /// </summary>
        public string PathAndQuery { get; set; }

        /// <summary>
        /// Construtor.
        /// </summary>
        private ServiceUri()
        {
        }

        /// <summary>
        /// Retorna uma identificação de região de um service repository.
        /// </summary>
        public string GetServiceAndRegion()
        {
            // With Service "svc" and Region "r1" this gives "svc-r1". A null or empty Service
            // gives "r1" alone.
            if (!string.IsNullOrEmpty(Service))
                return string.Format("{0}-{1}", Service, Region);
            else
                return Region;
        }

        /// <summary>
        /// Retorna a porta da url.
        /// </summary>
        public string GetPort()
        {
            // Ports 80 and 443 are dropped whatever the scheme is. Port 8080 gives ":8080".
            if (Port == 80 || Port == 443)
                return string.Empty;
            else
                return ":" + Port.ToString();
        }

        /// <summary>
        /// Retorna as informações de serviço referente a uma <see cref="Uri"/> de solicitação .
        /// </summary>
        public static ServiceUri Parse(Uri uri, string applicationPath)
        {
            ServiceUri su = new ServiceUri() { Scheme = uri.Scheme };
            // Only the exact root path "/" is read as a service host. Any other value is an
            // application path, and a null applicationPath throws.
            if (applicationPath.Equals("/"))
            {
                su.ServiceType = ServiceUriType.Service;
                // The host is split once, at its first hyphen, even when that hyphen sits after a
                // dot. "svc-r1.example.com" gives Service "svc", Region "r1" and Domain
                // "example.com". A host with no hyphen leaves Service null.
                string[] host = uri.Host.Split(new char[] { '-' }, 2);
                su.Service = host.Length > 1 ? host[0] : null;
                string[] regionDomain = host[host.Length - 1].Split(new char[] { '.' }, 2);
                su.Region = regionDomain[0];
                su.Domain = regionDomain.Length > 1 ? regionDomain[1] : null;
            }
            else
            {
                su.ServiceType = ServiceUriType.Application;
                string[] host = uri.Host.Split(new char[] { '.' }, 2);
                su.Region = host[0];
                su.Domain = host.Length > 1 ? host[1] : null;
                // Leading and trailing slashes are trimmed, so "/app/" becomes "app". Application
                // is not written back by ToString.
                su.Application = applicationPath.Trim(new char[] { '/' });
            }
            su.Port = uri.Port;
            su.PathAndQuery = uri.PathAndQuery;
            return su;
        }

        /// <summary>
        /// Retorna a representação deste objeto.
        /// </summary>
        public override string ToString()
        {
            // Replace with a null value removes the placeholder, so a null Domain or PathAndQuery
            // leaves that part empty.
            return _URI.Replace("[SCHEME]", Scheme).Replace("[SERVICEREGION]", GetServiceAndRegion()).Replace("[DOMAIN]", Domain).Replace("[PORT]", GetPort()).Replace("[PATHANDQUERY]", PathAndQuery);
        }
    }
}
