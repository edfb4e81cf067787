using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Input arguments for Client.Subscribe.
    /// </summary>
    public class SubscribeArgs : ClientInputArgs<SubscribeCompleteArgs, SubscribeFailureArgs, SubscribeSuccessArgs>
    {
        /// <summary>
        /// Gets or sets the <see cref="ClientInputArgs{TComplete, TFailure, TSuccess}.OnComplete"/> method.
        /// </summary>
        public override SingleCallback<SubscribeCompleteArgs> OnComplete { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ClientInputArgs{TComplete, TFailure, TSuccess}.OnFailure"/> method.
        /// </summary>
        public override SingleCallback<SubscribeFailureArgs> OnFailure { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ClientInputArgs{TComplete, TFailure, TSuccess}.OnSuccess"/> method.
        /// </summary>
        public override SingleCallback<SubscribeSuccessArgs> OnSuccess { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="Client.OnReceive"/> method. This callback can be used in addition to
        /// the client level callback, allowing you to provide a callback that handles messages only for this
        /// subscription.
        /// </summary>
        public SingleCallback<ReceiveArgs> OnReceive { get; set; }

        /// <summary>
        /// Channel and Channels share this array, so setting one replaces what the other returns.
        /// </summary>
        private string[] _Channels = null;

        /// <summary>
        /// Gets or sets the channel that will be subscribed to. Channels should start with
        /// a forward slash (/).
        /// </summary>
        /// <remarks>
        /// Channels are case sensitive.
        /// </remarks>
        public string Channel
        {
            // Returns the first channel, or null when the array is unset or empty.
            get { return _Channels != null && _Channels.Length > 0 ? _Channels[0] : null; }
            set
            {
                // Null clears all channels here, unlike UnsubscribeArgs, where null throws.
                if (value == null)
                {
                    _Channels = null;
                }
                else if (!value.StartsWith("/"))
                {
                    // Only the leading slash is checked. "" throws, while "/" alone passes.
                    throw new ArgumentException("Channels must start with a forward slash (/).");
                }
                else
                {
                    // Routed through Channels, so the one-element array is validated the same way
                    // and replaces any earlier list.
                    Channels = new string[] { value };
                }
            }
        }

        /// <summary>
        /// Gets or sets channels that will be subscribed to. Channels should start with
        /// a forward slash (/).
        /// </summary>
        /// <remarks>
        /// Channels are case sensitive.
        /// </remarks>
        public string[] Channels
        {
            get { return _Channels; }
            set
            {
                // A null array clears the list. An empty one is stored as given, and Channel then
                // returns null.
                if (value != null)
                {
                    // All entries are checked before storing, so one null or slashless channel
                    // throws and the previous list stays.
                    foreach (var channel in value)
                    {
                        if (channel == null)
                        {
                            throw new ArgumentNullException();
                        }
                        else if (!channel.StartsWith("/"))
                        {
                            throw new ArgumentException("Channels must start with a forward slash (/).");
                        }
                    }
                }

                _Channels = value;
            }
        }

        /// <summary>
        /// Gets a value indicating if this is a resubscribe event.
        /// </summary>
        internal bool Resubscribe { get; set; }
    }
}
