namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Base methods for ClientSuccess output objects.
    /// </summary>
    public abstract class ClientSuccessArgs : ClientOutputArgs
    {
    }
}
