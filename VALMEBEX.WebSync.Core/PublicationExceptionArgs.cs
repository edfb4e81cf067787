namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Encapsulates event information related to after publication exceptions.
    /// </summary>
    public class PublicationExceptionArgs : PublisherExceptionArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PublicationExceptionArgs"/> class.
        /// </summary>
        public PublicationExceptionArgs()
		{
		}
	}
}
