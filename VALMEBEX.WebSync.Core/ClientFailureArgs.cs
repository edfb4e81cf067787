using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Base methods for ClientFailure output objects.
    /// </summary>
    public abstract class ClientFailureArgs : ClientOutputArgs
    {
        /// <summary>
        /// Gets an exception for processing errors.
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// Gets the error code from the exception message.
        /// </summary>
        public int ErrorCode
        {
            get
            {
                // Returns -1 when there is no exception, when its message has no "::", or when the
                // leading part does not parse.
                var code = -1;
                try
                {
                    if (Exception != null && !string.IsNullOrEmpty(Exception.Message) && Exception.Message.IndexOf("::") > -1)
                    {
                        // Only the text before the first colon is parsed. For "403::Denied" the
                        // split gives "403", "" and "Denied", so "403" is parsed.
                        string[] message = Exception.Message.Split(':');
                        ParseAssistant.TryParse(message[0], out code);
                    }
                }
                catch { /* ignore */ }

                return code;
            }
        }
    }
}
