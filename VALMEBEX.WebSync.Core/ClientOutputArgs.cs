using System.Xml.Serialization;
using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Base methods for Client output objects.
    /// </summary>
    public abstract class ClientOutputArgs : Extensible
    {
        /// <summary>
        /// Gets or sets the client session identifier established when the client is first connected.
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// Gets or sets latency in milliseconds of the operation.
        /// </summary>
        public int Latency { get; set; }

        /// <summary>
        /// Holds only what the setter stored, so a non-null value read back has always been passed
        /// through ToUniversalTime.
        /// </summary>
        private DateTime? _Timestamp;

        /// <summary>
        /// Gets or sets the timestamp that a message was received.
        /// </summary>
        /// <value>The timestamp.</value>
        public DateTime? Timestamp
        {
            get
            {
                return _Timestamp;
            }
            set
            {
                if (value != null)
                {
                    // ToUniversalTime treats a value of Unspecified kind as local time, so it
                    // shifts by the local offset. A Utc value is kept unchanged.
                    _Timestamp = ((DateTime)value).ToUniversalTime();
                }
                else
                {
                    _Timestamp = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the client.
        /// </summary>
        public Client Client { get; set; }
    }
}
