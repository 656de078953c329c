using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using DALRAREL.Data;

namespace DALRAREL
{
    /// <summary>
    /// Base dos clientes de serviço.
    /// </summary>
    public class ServiceClientBase
    {
        /// <summary>
        /// Propriedade que define o serviço de autorização e o header do resumo do conteúdo.
        /// </summary>
        public AuthorizationServiceType AuthorizationService { get; set; }

        /// <summary>
        /// Propriedade que define a codificação do texto trocado com o serviço.
        /// </summary>
        public Encoding ServiceEncoding { get; set; } = Encoding.UTF8;

        /// <summary>
        /// Retorna uma solicitação com o método e os headers informados.
        /// </summary>
        public HttpWebRequest CreateWebRequest(string httpMethod, Uri uri, SortedDictionary<string, string> headers)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = httpMethod;
            foreach (KeyValuePair<string, string> header in headers)
                request.Headers[header.Key] = header.Value;
            return request;
        }

        /// <summary>
        /// Retorna o resumo do conteúdo: MD5 para o Content-MD5 da Amazon, SHA-1 para o X-Otm-Content-Hash.
        /// </summary>
        public string CalculateFenterixHash(byte[] contentBytes)
        {
            if (AuthorizationService == AuthorizationServiceType.AmazonWebService)
                return Hash.CalculateFenterixHash(contentBytes, AuthorizationServicesEnum.OAuth);
            return Hash.CalculateFenterixHash(contentBytes, AuthorizationServicesEnum.OWS);
        }
    }
}
