namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Output arguments for Client.Unbind operations when they have failed.
    /// </summary>
    public class UnbindFailureArgs : ClientFailureArgs
    {
    }
}
