using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Output arguments for Client.Unsubscribe operations when they have succeeded.
    /// </summary>
    public class UnsubscribeSuccessArgs : ClientSuccessArgs
    {
        /// <summary>
        /// Gets a channel that the client successfully unsubscribed from.
        /// </summary>
        /// <remarks>
        /// Channels are case sensitive.
        /// </remarks>
        public string Channel
        {
            // Returns the first channel that was left, or null for an unset or empty array.
            get { return _Channels != null && _Channels.Length > 0 ? _Channels[0] : null; }
            set
            {
                // Null clears the whole list, not only the first channel.
                if (value == null)
                {
                    _Channels = null;
                }
                else if (!value.StartsWith("/"))
                {
                    throw new ArgumentException("Channels must start with a forward slash (/).");
                }
                else
                {
                    // Goes through the Channels setter, replacing any earlier list with this one
                    // channel.
                    Channels = new string[] { value };
                }
            }
        }

        /// <summary>
        /// Backing array shared by Channel and Channels.
        /// </summary>
        private string[] _Channels;
        /// <summary>
        /// Gets channels that the client successfully unsubscribed from.
        /// </summary>
        /// <remarks>
        /// Channels are case sensitive.
        /// </remarks>
        public string[] Channels
        {
            get { return _Channels; }
            set
            {
                // Null is accepted. Otherwise every channel must be non-null and start with "/"
                // before any is stored, so a bad entry leaves the old list intact.
                if (value != null)
                {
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
    }
}
