using System.Collections.Generic;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Callback for deserializing an individual object.
    /// </summary>
    /// <typeparam name="T">Type of object.</typeparam>
    /// <param name="targets">A collection of potential objects.</param>
    /// <param name="json">The object's JSON.</param>
    public delegate void DeserializeObjectCallback<T>(List<T> targets, string json);
}
