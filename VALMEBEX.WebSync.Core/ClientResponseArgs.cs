/*
 * Holds one client transfer's outcome: response messages, latency, exception, caller state and the
 * send arguments that produced it.
 */
using System;

namespace VALMEBEX.WebSync.Core
{
    internal class ClientResponseArgs
    {
        private Message[] _Responses;

        public Message Response
        {
            get { return _Responses != null && _Responses.Length > 0 ? _Responses[0] : null; }
            // Setting Response replaces the array with one element, or null on null.
            set { _Responses = value == null ? null : new Message[] { value }; }
        }

        public Message[] Responses
        {
            get { return _Responses; }
            set { _Responses = value; }
        }

        public int Latency { get; set; }

        public System.Exception Exception { get; set; }

        public object State { get; set; }

        public SendContentArgs SendArgs { get; set; }
    }
}
