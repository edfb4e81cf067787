namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Encapsulates event information related to before publication.
    /// </summary>
    public class BeforePublicationArgs : GenericPublisherBeforeEventArgs<PublicationArgs>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BeforePublicationArgs"/> class.
        /// </summary>
        public BeforePublicationArgs()
        {
        }
    }
}
