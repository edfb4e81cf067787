/*
 * Holds a publisher transfer's outcome: returned publications, latency, exception and caller
 * state.
 */
using System;

namespace VALMEBEX.WebSync.Core
{
    internal class PublisherResponseArgs
    {
        public Publication[] Response { get; set; }

        public int Latency { get; set; }

        public System.Exception Exception { get; set; }

        public object State { get; set; }
    }
}
