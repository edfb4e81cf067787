using System.Text;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Callback for serializing many objects.
    /// </summary>
    /// <typeparam name="T">Type of object.</typeparam>
    /// <param name="sources">The objects to serialize.</param>
    /// <param name="json">The JSON being generated.</param>
    public delegate void SerializeObjectsCallback<T>(T[] sources, StringBuilder json);
}
