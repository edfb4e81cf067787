/*
 * Names the connection types, numbered from one to four.
 */
namespace VALMEBEX.WebSync.Core
{
    public enum BayeuxConnectionType
    {
        LongPolling = 1,
        CallbackPolling = 2,
        IFrame = 3,
        Flash = 4
    }
}
