using System;

namespace DALRAREL
{
    /// <summary>
    /// Classe utilizada para retornar o resultado de qualquer método de service
    /// </summary>
    public class ServiceResult
    {
        public bool Success { get; set; }

        public Exception Exception { get; set; }


		public override string ToString()
		{
			return string.Format("[ServiceResult: Sucess={0}]",Success);
		}
    }
}
