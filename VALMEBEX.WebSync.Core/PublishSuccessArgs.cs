using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Output arguments for Client.Publish operations when they have succeeded.
    /// </summary>
    public class PublishSuccessArgs : ClientSuccessArgs
    {
        private string _DataJson;
        public string DataJson
        {
            get { return _DataJson; }
            set
            {
                // Null clears the data. Any other value must be valid JSON, or it throws and the
                // previous value is kept. Channel below takes any value without checks.
                if (value != null && !BaseSerializer.IsValidJson(value))
                {
                    throw new ArgumentException("The value is not valid JSON.");
                }

                _DataJson = value;
            }
        }

        /// <summary>
        /// Gets or sets the channel being published to.
        /// </summary>
        public string Channel { get; set; }
    }
}
