using System.Text;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Callback for serializing an object's properties.
    /// </summary>
    /// <typeparam name="T">Type of object.</typeparam>
    /// <param name="source">The object to serialize.</param>
    /// <param name="json">The JSON being generated.</param>
    public delegate void SerializePropertiesCallback<T>(T source, StringBuilder json);
}
