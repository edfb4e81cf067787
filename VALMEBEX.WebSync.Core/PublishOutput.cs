/*
 * Holds a Publication and an Exception together in one internal object.
 */
using System;

namespace VALMEBEX.WebSync.Core
{
    internal class PublishOutput
    {
        public Publication PublishedPublication { get; set; }
        public System.Exception Exception { get; set; }
    }
}
