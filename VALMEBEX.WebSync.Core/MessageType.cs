/*
 * Names the message types; Publish is 7 and Unknown is 9.
 */
namespace VALMEBEX.WebSync.Core
{
    public enum MessageType
    {
        Connect = 1,
        Disconnect = 2,
        Bind = 3,
        Unbind = 4,
        Subscribe = 5,
        Unsubscribe = 6,
        Publish = 7,
        Unknown = 9
    }
}
