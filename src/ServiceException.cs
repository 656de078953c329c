using System;
using System.Net;

namespace DALRAREL
{
    /// <summary>
    /// Exceção lançada para indicar que houve um erro na solicitação.
    /// </summary>
    public class ServiceException : Exception
    {
        /// <summary>
        /// Propriedade que contém o status http do erro.
        /// </summary>
        public HttpStatusCode StatusCode { get; private set; }

        /// <summary>
        /// Propriedade que contém detalhes do erro retornado pelo servidor.
        /// </summary>
        public Data.Error ServerError { get; private set; }

        /// <summary>
        /// Construtor.
        /// </summary>
        public ServiceException(HttpStatusCode statusCode, Data.Error serverError) : base()
        {
            // This overload passes no message to the base, so Message is the default exception
            // text, not the server's.
            this.StatusCode = statusCode;
            this.ServerError = serverError;
        }
        /// <summary>
        /// Construtor.
        /// </summary>
        public ServiceException(HttpStatusCode statusCode, Data.Error serverError, Exception innerException) : base(serverError.Message, innerException)
        {
            // serverError must not be null here, because its Message is read in the base call
            // before this body runs.
            this.StatusCode = statusCode;
            this.ServerError = serverError;
        }
    }
}
