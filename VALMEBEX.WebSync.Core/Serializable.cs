using System;

namespace VALMEBEX.WebSync.Core
{
	/// <summary>
	/// Represents an object that can be serialized to and from JSON.
	/// </summary>
	[Serializable]
	public abstract class Serializable
	{
		private string _Serialized;

		#region Properties

		/// <summary>
		/// Gets or sets whether the object has been modified since it has been serialized or deserialized.
		/// </summary>
		protected internal bool IsDirty { get; set; }

		/// <summary>
		/// Gets or sets whether the object has been serialized or deserialized.
		/// </summary>
		internal bool IsSerialized { get; set; }

		/// <summary>
		/// Gets or sets the JSON that was used to serialize the object.
		/// </summary>
		internal string Serialized
		{
			get
			{
				return _Serialized;
			}
			set
			{
				// Setting this clears IsDirty, but any property setter called afterwards sets it
				// again; assign Serialized only after the properties are filled in.
				_Serialized = value;
				IsSerialized = true;
				IsDirty = false;
			}
		}

		#endregion
		
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Serializable"/> class.
		/// </summary>
		protected Serializable()
		{
			// A new object starts neither serialized nor dirty.
			IsSerialized = false;
			IsDirty = false;
		}

		#endregion
	}
}
