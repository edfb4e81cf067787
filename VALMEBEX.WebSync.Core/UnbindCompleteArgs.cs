namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Output arguments for Client.Unbind operations when they complete.
    /// </summary>
    public class UnbindCompleteArgs : ClientCompleteArgs
    {
    }
}
