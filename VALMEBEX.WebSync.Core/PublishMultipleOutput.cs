/*
 * Collects the published publications or the exception from a synchronous multi-publish.
 */
using System;

namespace VALMEBEX.WebSync.Core
{
    internal class PublishMultipleOutput
    {
        public Publication[] PublishedPublications { get; set; }

        public Exception Exception { get; set; }
    }
}
