using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Input arguments for Client.Unsubscribe.
    /// </summary>
    public class UnsubscribeArgs : ClientInputArgs<UnsubscribeCompleteArgs, UnsubscribeFailureArgs, UnsubscribeSuccessArgs>
    {
        /// <summary>
        /// Gets or sets the <see cref="ClientInputArgs{TComplete, TFailure, TSuccess}.OnComplete"/> method.
        /// </summary>
        public override SingleCallback<UnsubscribeCompleteArgs> OnComplete { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ClientInputArgs{TComplete, TFailure, TSuccess}.OnFailure"/> method.
        /// </summary>
        public override SingleCallback<UnsubscribeFailureArgs> OnFailure { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="ClientInputArgs{TComplete, TFailure, TSuccess}.OnSuccess"/> method.
        /// </summary>
        public override SingleCallback<UnsubscribeSuccessArgs> OnSuccess { get; set; }

        /// <summary>
        /// _Channel is a fallback that the getter reads only when Channels is null or empty.
        /// </summary>
        private string _Channel = null;
        private string[] _Channels = null;

        /// <summary>
        /// Gets or sets a channel to unsubscribe from. Channels should start with a forward
        /// slash (/).
        /// </summary>
        /// <remarks>
        /// Channels are case sensitive.
        /// </remarks>
        public string Channel
        {
            // Reads through Channels, so the first array element wins over _Channel. An empty
            // array assigned later makes Channel return the earlier single value.
            get { return Channels != null && Channels.Length > 0 ? Channels[0] : _Channel; }
            set
            {
                // Unlike SubscribeArgs, null throws here, so neither property can be cleared once
                // set.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                else if (!value.StartsWith("/"))
                {
                    // Only the leading slash is checked. "" throws, while "/" alone passes.
                    throw new ArgumentException("Channels must start with a forward slash (/).");
                }

                _Channel = value;
                // Goes through the Channels setter, so the single channel is checked again and
                // replaces any earlier list.
                Channels = new string[] { _Channel };
            }
        }

        /// <summary>
        /// Gets or sets channels to unsubscribe from. Channels should start with a forward
        /// slash (/).
        /// </summary>
        /// <remarks>
        /// Channels are case sensitive.
        /// </remarks>
        public string[] Channels
        {
            get { return _Channels; }
            set
            {
                // Null is rejected. An empty array passes.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                // Every entry is checked before storing, so one null or slashless channel throws
                // and the previous list stays.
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

                _Channels = value;
            }
        }
    }
}
