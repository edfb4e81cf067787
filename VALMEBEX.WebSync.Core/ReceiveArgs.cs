using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Events delivered by Client.Receive.
    /// </summary>
    public class ReceiveArgs : ClientSuccessArgs
    {
        private string _DataJson;
        public string DataJson
        {
            get { return _DataJson; }
            set
            {
                // Null clears the data. Any other value must pass BaseSerializer.IsValidJson, or
                // it throws and the previous JSON is kept.
                if (value != null && !BaseSerializer.IsValidJson(value))
                {
                    throw new ArgumentException("The value is not valid JSON.");
                }

                _DataJson = value;
            }
        }

        /// <summary>
        /// Gets or sets the channel the event is being published for.
        /// </summary>
        public string Channel { get; set; }

        /// <summary>
        /// Gets or sets information about the client that published this message.
        /// </summary>
        public PublishingClient PublishingClient
        {
            // PublishingClient has no backing field. It is serialized into Extensions under
            // PublishingClientExtensionName and parsed back on every read.
            get { return VALMEBEX.WebSync.Core.PublishingClient.FromJson(Extensions.GetValueJson(Extensible.PublishingClientExtensionName)); }
            set { Extensions.SetValueJson(Extensible.PublishingClientExtensionName, value.ToJson()); }
        }
    }
}
