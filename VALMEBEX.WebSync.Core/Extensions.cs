/*
 * Stores named extension values as raw JSON strings keyed by name, and lets callers read, set or
 * remove them. Values are checked with BaseSerializer.IsValidJson before they are stored:
 * SetValueJson turns a failed check into an ArgumentException, while TrySetValueJson reports it as
 * false. Names returns a new list of the keys, so changing that list leaves the stored extensions
 * alone.
 */
using System;
using System.Collections.Generic;

namespace VALMEBEX.WebSync.Core
{
	[Serializable]
	public class Extensions : Serializable
	{
		#region Properties

		private Dictionary<string, string> ExtensionJsons { get; set; }

		public int Count
		{
			get { return ExtensionJsons.Count; }
		}

		public List<string> Names
		{
			get { return new List<string>(ExtensionJsons.Keys); }
		}

		#endregion

		#region Constructors

		public Extensions()
			: base()
		{
			ExtensionJsons = new Dictionary<string, string>();
		}

		#endregion

		#region Methods

        public string GetValueJson(string name)
		{
			if (ExtensionJsons.ContainsKey(name))
			{
				return ExtensionJsons[name];
			}
			else
			{
				return null;
			}
		}

		public void SetValueJson(string name, string valueJson)
		{
			if (!TrySetValueJson(name, valueJson))
			{
				throw new ArgumentException("The value is not valid JSON.");
			}
		}

		/// <summary>
		/// A null value removes the name and still returns true and sets IsDirty, even if the name
		/// was absent. Invalid JSON returns false and leaves both the stored value and IsDirty
		/// untouched.
		/// </summary>
		public bool TrySetValueJson(string name, string valueJson)
		{
			if (valueJson == null)
			{
				if (ExtensionJsons.ContainsKey(name))
				{
					ExtensionJsons.Remove(name);
				}
			}
			else
			{
				if (!BaseSerializer.IsValidJson(valueJson))
				{
					return false;
				}

				ExtensionJsons[name] = valueJson;
			}

			IsDirty = true;

			return true;
		}

		#region To/From JSON

		public string ToJson()
		{
			return ToJson(this);
		}

        public static string ToJson(Extensions extensions)
		{
			return Serializer.SerializeExtensions(extensions);
		}

		public static Extensions FromJson(string extensionsJson)
		{
			return Serializer.DeserializeExtensions(extensionsJson);
		}

		#endregion

		#endregion
	}
}
