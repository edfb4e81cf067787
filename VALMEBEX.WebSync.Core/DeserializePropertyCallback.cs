namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Callback for deserializing an object's property.
    /// </summary>
    /// <typeparam name="T">Type of object.</typeparam>
    /// <param name="target">The potential object.</param>
    /// <param name="nameJson">The name JSON.</param>
    /// <param name="valueJson">The value JSON.</param>
    public delegate void DeserializePropertyCallback<T>(T target, string nameJson, string valueJson);
}
