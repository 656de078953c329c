/*
 * Holds the error code, message and resource name of a failed call, for display.
 */
using Talberia.Utils;
using System;
using System.Xml.Serialization;

namespace DALRAREL.Data
{
    public class Error
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public string Resource { get; set; }

        public override string ToString()
        {
            // Resource fills the quoted slot, then Code and Message follow, joined by a dash.
            return String.Format("Ocorreu um erro na chamada '{0}'. Detalhe: {1} - {2}", Resource, Code, Message);
        }
    }
}
