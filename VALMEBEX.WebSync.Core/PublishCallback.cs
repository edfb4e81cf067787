namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Collects the result of one publish so that Publish(Publication) can read or rethrow it once
    /// the send has finished.
    /// </summary>
    internal class PublishCallback
    {
        #region Public Properties
        private PublishOutput PublishOutput { get; set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PublishCallback" /> class.
        /// </summary>
        /// <param name="publishOutput">The publish output.</param>
        public PublishCallback(PublishOutput publishOutput)
        {
            PublishOutput = publishOutput;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Called when [exception].
        /// </summary>
        /// <param name="args">The <see cref="PublicationExceptionArgs"/> instance containing the event data.</param>
        public void OnException(PublicationExceptionArgs args)
        {
            PublishOutput.Exception = args.Exception;
        }

        /// <summary>
        /// Called when [complete].
        /// </summary>
        /// <param name="args">The <see cref="PublicationCompleteArgs"/> instance containing the event data.</param>
        public void OnComplete(PublicationCompleteArgs args)
        {
            PublishOutput.PublishedPublication = args.Publication;
        }

        #endregion
    }
}
