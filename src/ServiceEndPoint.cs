using System;

namespace DALRAREL
{
    /// <summary>
    /// Define as informações necessárias para efetuar uma conexão com um servidor
    /// </summary>
    public class ServiceEndPoint
    {
        private string _protocol = "https";
        private string _region = string.Empty;
        private string _domain = string.Empty;
        private int _port = 0;
        private int _order = 0;

        /// <summary>
        /// Propriedade para definir o protocolo http ou https
        /// </summary>
        public string Protocol
        {
            get { return _protocol; }
            set { _protocol = value; }
        }

        /// <summary>
        /// Propriedade para definir a região do service.
        /// </summary>
        public string Region
        {
            get { return _region; }
            set { _region = value.Trim(new char[] { '.' }); }
        }

        /// <summary>
        /// Propriedade para definir domínio do serviço.
        /// </summary>
        public string Domain
        {
            get { return _domain; }
            set { _domain = value.Trim(new char[] { '.', '/' }); }
        }

        /// <summary>
        /// Propriedade para definir a porta do service.
        /// </summary>
        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        /// <summary>
        /// Propriedade para informar a ordem do service (quando se faz mais de uma solicitação 
        /// o usuário pode ser direcionado os services de forma aleatória ou definir uma ordem fixa).
        /// </summary>
        public int Order
        {
            get { return _order; }
            set { _order = value; }
        }

        /// <summary>
        /// Retorna o nome do servidor para o serviço informado.
        /// </summary>
        public string GetNameServer(string service)
        {
            service = service ?? string.Empty;
            if (!string.IsNullOrEmpty(service) && !service.EndsWith("-") && !string.IsNullOrEmpty(_region))
                service += "-";
            string domain = _domain;
            if (!string.IsNullOrEmpty(domain) && (!string.IsNullOrEmpty(service) || !string.IsNullOrEmpty(_region)))
                domain = "." + domain;
            return string.Format("{0}{1}{2}", service, _region, domain);
        }
        
        /// <summary>
        /// Construtor.
        /// </summary>
        public ServiceEndPoint()
        {
        }

        /// <summary>
        /// Construtor parametrizado.
        /// </summary>
        public ServiceEndPoint(string protocol, string region, string domain)
            : this(protocol, region, domain, 0)
        {
        }

        /// <summary>
        /// Construtor parametrizado.
        /// </summary>
        public ServiceEndPoint(string protocol, string region, string domain, int port)
        {
            if (string.IsNullOrEmpty(protocol))
                throw new ArgumentNullException("protocol");
            if (!protocol.Equals("http", StringComparison.CurrentCultureIgnoreCase) && !protocol.Equals("https", StringComparison.CurrentCultureIgnoreCase) && !protocol.Equals("tcp", StringComparison.CurrentCultureIgnoreCase))
                throw new ArgumentException("O protocolo deve ser 'http', 'https' ou 'tcp'.", protocol);

            domain = domain ?? string.Empty;
            Protocol = protocol;
            Region = region.Trim(new char[] { '.' });
            Domain = domain.Trim(new char[] { '.', '/' });
            Port = port;
        }

        /// <summary>
        /// Retorna a representação do objeto atual.
        /// </summary>
        public override string ToString()
        {
            return GetUrl(string.Empty, string.Empty);
        }

        /// <summary>
        /// Retornar a url do serviço.
        /// </summary>
        public string GetUrl(string service, string application)
        {
            application = application ?? string.Empty;
            application = application.Trim(new char[] { '/' });
            if (!string.IsNullOrEmpty(application))
                application = "/" + application;
            string url = string.Empty;
            if (_port == 0 || (_port == 443 && _protocol.Equals("https", StringComparison.CurrentCultureIgnoreCase)) || (_port == 80 && _protocol.Equals("http", StringComparison.CurrentCultureIgnoreCase)))
            {
                url = string.Format("{0}://{1}{2}", Protocol, GetNameServer(service), application);
            }
            else
            {
                url = string.Format("{0}://{1}:{2}{3}", Protocol, GetNameServer(service), Port, application);
            }
            return url;
        }

        /// <summary>
        /// Retorna o service endpoint gerado a partir de um uri.
        /// </summary>
        public static ServiceEndPoint Parse(Uri uri)
        {
            string region = string.Empty, domain = string.Empty;
            Utils.UriUtil.SplitRegionAndDomain(uri.Host, out region, out domain);
            return new ServiceEndPoint(uri.Scheme, region, domain, uri.Port);
        }

        /// <summary>
        /// Retorna o serviço contido na região.
        /// </summary>
        public string GetServiceFromRegion()
        {
            return _region.Split(new char[] { '-' }, 2)[0];
        }
    }
}
