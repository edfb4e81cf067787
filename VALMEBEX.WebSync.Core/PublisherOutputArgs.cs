namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Base methods for PublisherOutput output objects.
    /// </summary>
    public abstract class PublisherOutputArgs
    {
        /// <summary>
        /// Gets or sets latency in milliseconds of the operation.
        /// </summary>
        public int Latency { get; set; }

        /// <summary>
        /// Gets or sets the publisher.
        /// </summary>
        public Publisher Publisher { get; set; }
    }
}
