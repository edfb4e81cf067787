using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Input arguments for Client.Publish.
    /// </summary>
    public class PublishArgs : ClientInputArgs<PublishCompleteArgs, PublishFailureArgs, PublishSuccessArgs>
    {
        /// <summary>
        /// Gets or sets the <see cref="ClientInputArgs{TComplete, TFailure, TSuccess}.OnComplete"/> method.
        /// </summary>
        public override SingleCallback<PublishCompleteArgs> OnComplete { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ClientInputArgs{TComplete, TFailure, TSuccess}.OnFailure"/> method.
        /// </summary>
        public override SingleCallback<PublishFailureArgs> OnFailure { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ClientInputArgs{TComplete, TFailure, TSuccess}.OnSuccess"/> method.
        /// </summary>
        public override SingleCallback<PublishSuccessArgs> OnSuccess { get; set; }

        /// <summary>
        /// Written only by the Channel setter, so it is either null (never assigned) or starts with
        /// "/".
        /// </summary>
        private string _Channel;
        /// <summary>
        /// Gets or sets the channel that will be published to. Channels should start with
        /// a forward slash (/).
        /// </summary>
        /// <remarks>
        /// Channels are case sensitive.
        /// </remarks>
        public string Channel
        {
            get { return _Channel; }
            set
            {
                // Null throws, so Channel stays null only until it is first assigned.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                else if (!value.StartsWith("/"))
                {
                    // Only the leading slash is checked. "" throws here, while "/" alone passes.
                    throw new ArgumentException("Channels must start with a forward slash (/).");
                }

                _Channel = value;
            }
        }

        private string _DataJson;
        /// <summary>
        /// Gets JSON representing the data contained in the Data array.
        /// </summary>
        public string DataJson
        {
            get { return _DataJson; }
            set
            {
                // Null is allowed, so the data can be cleared. Any other string must pass
                // BaseSerializer.IsValidJson; otherwise it throws and the old JSON stays.
                if (value != null && !BaseSerializer.IsValidJson(value))
                {
                    throw new ArgumentException("The value is not valid JSON.");
                }

                _DataJson = value;
            }
        }
    }
}
