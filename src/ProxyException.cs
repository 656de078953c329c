using System;

namespace DALRAREL
{	
	/// <summary>
	/// Custom Proxy Exception.
	/// </summary>
	public class ProxyException : Exception
	{	
		/// <summary>
		/// Initializes a new instance of the <see cref="ProxyException"/> class.
		/// </summary>
		public ProxyException() : base() {}
		
		/// <summary>
		/// Initializes a new instance of the DALRAREL.ProxyException class with a specified error message.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception</param>
		public ProxyException(string message) : base(message) {}
	}
}
