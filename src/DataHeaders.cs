/*
 * Groups three string-keyed header dictionaries as settable properties; only HeadersToSend starts
 * out as an empty dictionary.
 */
using System.Collections.Generic;

namespace DALRAREL
{
    public class DataHeaders
    {
        /// <summary>
        /// Null until assigned, as is HeaderReceived.
        /// </summary>
        public Dictionary<string, string> HeadersSent { get; set; }
        public Dictionary<string, string> HeadersToSend { get; set;  } = new Dictionary<string, string>();
        public Dictionary<string, string> HeaderReceived { get; set; }

    }
}
