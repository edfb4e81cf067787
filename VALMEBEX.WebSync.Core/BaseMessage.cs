using System;

namespace VALMEBEX.WebSync.Core
{
	/// <summary>
	/// Represents a base message.
	/// </summary>
	[Serializable]
	public abstract class BaseMessage : Extensible
	{
		#region Private Members

		/// <summary>
		/// Setting Timestamp converts to UTC, so the stored value is either null or UTC.
		/// </summary>
		private DateTime? _Timestamp;
		private string _Channel;
		private string _DataJson;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets whether a request to the server was successful.
		/// </summary>
		public bool? Successful { get; set; }

		/// <summary>
		/// Gets or sets an error message, if any.
		/// </summary>
		public string Error { get; set; }

		/// <summary>
		/// Gets or sets the timestamp.
		/// </summary>
		public DateTime? Timestamp
		{
			get
			{
				return _Timestamp;
			}
			set
			{
				if (value != null)
				{
					DateTime timestamp = (DateTime)value;
					// A Local value is converted and a Utc value is kept as is; an Unspecified
					// value is treated as local time before conversion.
					_Timestamp = timestamp.ToUniversalTime();
				}
				else
				{
					_Timestamp = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the channel.
		/// </summary>
		/// <exception cref="ArgumentException">Raised when setting if the value does not start with a forward slash.</exception>
		public string Channel
		{
			get
			{
				return _Channel;
			}
			set
			{
				// Null is accepted and clears the channel; any other value must begin with "/", so
				// an empty string throws.
				if (value != null && !value.StartsWith("/"))
				{
					throw new ArgumentException("Channels must start with a forward slash (/).");
				}

				_Channel = value;
			}
		}

		/// <summary>
		/// The associated JSON data.
		/// </summary>
		/// <exception cref="ArgumentException">Raised when setting if the value is not JSON.</exception>
		public string DataJson
		{
			get
			{
				return _DataJson;
			}
			set
			{
				// Null skips validation; invalid JSON throws before assignment, leaving the
				// previous value in place.
				if (value != null && !BaseSerializer.IsValidJson(value))
				{
					throw new ArgumentException("The value is not valid JSON.");
				}

				_DataJson = value;
			}
		}

		/// <summary>
		/// The JSON that was associated with the ext property from a Bayeux call. 
		/// </summary>
		[Obsolete("This property is deprecated. Use MetaJson instead.")]
		public string Ext
		{
			get
			{
				// Ext and MetaJson share one storage, so writing either changes both.
				return MetaJson;
			}
			set
			{
				MetaJson = value;
			}
		}
		
		#endregion
	}
}
