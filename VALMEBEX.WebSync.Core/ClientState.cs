/*
 * Names three client states, Connected, Connecting and Disconnected, numbered from one.
 */
namespace VALMEBEX.WebSync.Core
{
    public enum ClientState
    {
        Connected = 1,
        Connecting = 2,
        Disconnected = 3
    }
}
