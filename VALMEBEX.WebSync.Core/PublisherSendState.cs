/*
 * Carries the written publications, the caller's callback and its state from Send to SendCallback.
 */
namespace VALMEBEX.WebSync.Core
{
    internal class PublisherSendState
    {
        public Publication[] WritePublications { get; set; }

        public SingleCallback<PublisherResponseArgs> Callback { get; set; }

        public object State { get; set; }
    }
}
