using System;

namespace DALRAREL
{
    /// <summary>
    /// Exceção lançada quando não é possível serializar ou deserializar um objeto.
    /// </summary>
    public class SerializationException : Exception
    {
        /// <summary>
        /// Propriedade que contém o texto que não pôde ser deserializado.
        /// </summary>
        public string Input { get; private set; }

        /// <summary>
        /// Construtor.
        /// </summary>
        public SerializationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Construtor.
        /// </summary>
        public SerializationException(string message, string input, Exception innerException) : base(message, innerException)
        {
            this.Input = input;
        }
    }
}
