namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Collects the result of a multi-publication publish so that Publish(Publication[]) can read
    /// or rethrow it once the send has finished.
    /// </summary>
    internal class PublishMultipleCallback
    {
        #region Public Properties
        private PublishMultipleOutput PublishMultipleOutput { get; set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PublishMultipleCallback" /> class.
        /// </summary>
        /// <param name="publishMultipleOutput">The publish multiple output.</param>
        public PublishMultipleCallback(PublishMultipleOutput publishMultipleOutput)
        {
            PublishMultipleOutput = publishMultipleOutput;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Called when [exception].
        /// </summary>
        /// <param name="args">The <see cref="PublicationExceptionArgs"/> instance containing the event data.</param>
        public void OnException(PublicationExceptionArgs args)
        {
            PublishMultipleOutput.Exception = args.Exception;
        }

        /// <summary>
        /// Called when [complete].
        /// </summary>
        /// <param name="args">The <see cref="PublicationCompleteArgs"/> instance containing the event data.</param>
        public void OnComplete(PublicationCompleteArgs args)
        {
            PublishMultipleOutput.PublishedPublications = args.Publications;
        }

        #endregion
    }
}
