/*
 * Names three reconnect advice values, Retry, Handshake and None, numbered from one.
 */
namespace VALMEBEX.WebSync.Core
{
    public enum BayeuxReconnectAdvice
    {
        Retry = 1,
        Handshake = 2,
        None = 3
    }
}
