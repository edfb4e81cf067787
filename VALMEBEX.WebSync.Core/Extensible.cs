using System.Collections.Generic;
using System.Xml.Serialization;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Custom information that applications can attach to objects of a certain type. This method performs
    /// conversion of primitive types to JSON before returning the extension values.
    /// </summary>
    [Serializable]
    public abstract class Extensible
    {
        /// <summary>
        /// The name of the Meta extension.
        /// </summary>
        public const string MetaExtensionName = "fm.meta";

        /// <summary>
        /// The name of the PublishingClient extension.
        /// </summary>
        public const string PublishingClientExtensionName = "fm.publishingClient";

        /// <summary>
        /// Never null: both this initializer and the setter guarantee an instance, so members below
        /// use Extensions without a null check.
        /// </summary>
        private Extensions _Extensions = new Extensions();
        /// <summary>
        /// Gets or sets the underlying extensions collection.
        /// </summary>
        /// <value>The extensions instance.</value>
        public Extensions Extensions
        {
            get { return _Extensions; }
            set
            {
                // Assigning null resets to an empty collection instead of storing null. FromBayeux
                // in Message relies on this when the incoming message has no extensions.
                if (value == null)
                {
                    _Extensions = new Extensions();
                }
                else
                {
                    _Extensions = value;
                }
            }
        }

        /// <summary>
        /// Sets the extension value JSON expression.
        /// </summary>
        /// <param name="name">The extension/key name.</param>
        /// <param name="valueJson">The JSON expression.</param>
        public void SetExtensionValueJson(string name, string valueJson)
        {
            Extensions.SetValueJson(name, valueJson);
        }

        /// <summary>
        /// Gets the extension value.
        /// </summary>
        /// <param name="name">The extension/key name.</param>
        /// <returns></returns>
        public string GetExtensionValueJson(string name)
        {
            return this.Extensions.GetValueJson(name);
        }

        /// <summary>
        /// Values stored here do not survive serialization, so a deserialized copy starts with
        /// none. Unlike MetaJson, which lives in Extensions, they are never sent anywhere.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, object> DynamicProperties = new Dictionary<string, object>();

        /// <summary>
        /// Recreates the dynamic properties, which are not serialized, as field initializers do not run on deserialization.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            DynamicProperties = new Dictionary<string, object>();
        }

        /// <summary>
        /// Retrieves a dynamic property from the instance.
        /// </summary>
        /// <typeparam name="T">The type of dynamic property to retrieve.</typeparam>
        /// <param name="name">The dynamic property name to retrieve.</param>
        /// <returns></returns>
        public T GetDynamicPropertyValue<T>(string name)
        {
            object value = null;
            // A null name throws ArgumentNullException from the dictionary.
            if (DynamicProperties.TryGetValue(name, out value))
            {
                // The cast throws InvalidCastException if the stored value is of another type.
                return (T)value;
            }

            // A missing name is not an error and yields default(T): null, 0 or false.
            return default(T);
        }

        /// <summary>
        /// Sets a dynamic property on the instance.
        /// </summary>
        /// <typeparam name="T">The type of the value being set.</typeparam>
        /// <param name="name">The name of the dynamic property.</param>
        /// <param name="value">The value to set.</param>
        public void SetDynamicPropertyValue<T>(string name, T value)
        {
            // Overwrites any earlier value under the same name. A null name throws
            // ArgumentNullException.
            DynamicProperties[name] = value;
        }

        /// <summary>
        /// Gets or sets the Meta extension JSON expression.
        /// </summary>
        /// <value>The meta JSON expression.</value>
        [XmlIgnore]
        [Browsable(false)]
        public string MetaJson
        {
            get
            {
                // Meta is stored as an ordinary extension under "fm.meta", so it travels with
                // Extensions. XmlIgnore keeps it from being written a second time in XML.
                return GetExtensionValueJson(MetaExtensionName);
            }
            set
            {
                SetExtensionValueJson(MetaExtensionName, value);
            }
        }
    }
}
