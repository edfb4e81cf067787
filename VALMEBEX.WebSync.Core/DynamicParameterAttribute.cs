using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Describes a server setting that can be passed along with the arguments it decorates.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class DynamicParameterAttribute : Attribute
    {
        /// <summary>
        /// Gets the name of the setting.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the explanation of the setting.
        /// </summary>
        public string Explanation { get; private set; }

        /// <summary>
        /// Gets the type of the setting's value.
        /// </summary>
        public Type ValueType { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the setting is required.
        /// </summary>
        public bool Required { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the setting is restricted to the administrator.
        /// </summary>
        public bool AdministratorOnly { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicParameterAttribute"/> class.
        /// </summary>
        public DynamicParameterAttribute(string name, string explanation, Type valueType, bool required, bool administratorOnly)
        {
            // All values are fixed here because the setters are private, so the attribute cannot
            // change after construction. AllowMultiple lets one class declare several settings,
            // one attribute each.
            Name = name;
            Explanation = explanation;
            ValueType = valueType;
            Required = required;
            AdministratorOnly = administratorOnly;
        }
    }
}
