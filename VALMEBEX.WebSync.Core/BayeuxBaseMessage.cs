using System;

namespace VALMEBEX.WebSync.Core
{
	/// <summary>
	/// Represents a message that is transfered between the Bayeux client and server.
	/// </summary>
	public abstract class BayeuxBaseMessage : Serializable
	{
		#region Public Members

		/// <summary>
		/// The format that should be used when converting timestamps.
		/// </summary>
		public const string TimestampFormat = "yyyy-MM-ddTHH:mm:ss.ff";

		#endregion

		#region Private Members

		private string _Channel;
		private string _Data;
		private string _Ext;
		private bool? _Successful;
		private string _Error;
		private string _Timestamp;

		#endregion
		
		#region Properties

		/// <summary>
		/// The location where the message is to be delivered. All messages must include this string.
		/// </summary>
		public string Channel
		{
			get
			{
				return _Channel;
			}
			set
			{
				_Channel = value;
				IsDirty = true;
			}
		}

		/// <summary>
		/// The raw data object to publish or deliver (e.g. { "room": "lobby", "chat": "hello" }).
		/// </summary>
		/// <exception cref="ArgumentException">Raised when setting if the value is not JSON.</exception>
		public string Data
		{
			get
			{
				return _Data;
			}
			set
			{
				// Null clears the value without the JSON check. A non-null string that fails the
				// check throws before anything is stored, so the old value and IsDirty stay
				// unchanged.
				if (value != null && !BaseSerializer.IsValidJson(value))
				{
					throw new ArgumentException("The value is not valid JSON.");
				}

				_Data = value;
				IsDirty = true;
			}
		}

		/// <summary>
		/// Support for custom data that is to be transferred between the client and server.
		/// </summary>
		/// <exception cref="ArgumentException">Raised when setting if the value is not JSON.</exception>
		public string Ext
		{
			get
			{
				return _Ext;
			}
			set
			{
				// Same rule as Data: null is allowed, and invalid JSON throws before the field or
				// IsDirty changes.
				if (value != null && !BaseSerializer.IsValidJson(value))
				{
					throw new ArgumentException("The value is not valid JSON.");
				}

				_Ext = value;
				IsDirty = true;
			}
		}

		/// <summary>
		/// Indicates whether a request was successful.
		/// </summary>
		public bool? Successful
		{
			get
			{
				return _Successful;
			}
			set
			{
				_Successful = value;
				IsDirty = true;
			}
		}

		/// <summary>
		/// Indicates whether an error has occurred.
		/// </summary>
		public string Error
		{
			get
			{
				return _Error;
			}
			set
			{
				_Error = value;
				IsDirty = true;
			}
		}

		/// <summary>
		/// Applies a timestamp to messages indicating when they were sent.
		/// </summary>
		public string Timestamp
		{
			get
			{
				return _Timestamp;
			}
			set
			{
				_Timestamp = value;
				IsDirty = true;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Converts <see cref="Extensions"/> to the Ext property.
		/// </summary>
		/// <param name="extensions">Extensions to convert.</param>
		public static string ConvertExtensionsToExt(Extensions extensions)
		{
			return Extensions.ToJson(extensions);
		}

		/// <summary>
		/// Converts Ext property to <see cref="Extensions"/>.
		/// </summary>
		/// <param name="ext">Ext value to convert.</param>
		public static Extensions ConvertExtToExtensions(string ext)
		{
			return Extensions.FromJson(ext);
		}

		/// <summary>
		/// Converts a DateTime to a UTC version of the timestamp string.
		/// </summary>
		/// <param name="timestamp">The timestamp value to convert.</param>
		public static string ConvertDateTimeToString(DateTime? timestamp)
		{
			if (timestamp != null)
			{
				DateTime value = (DateTime)timestamp;
				// The value is converted to UTC first because the format has no zone designator,
				// and the reader assumes UTC. "ff" keeps only hundredths, so 12:30:45.678 becomes
				// "12:30:45.67" and milliseconds are lost on a round trip.
				return value.ToUniversalTime().ToString(TimestampFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
			}

			return null;
		}

		/// <summary>
		/// Converts a timestamp string to a UTC version of the corresponding DateTime value.
		/// </summary>
		/// <param name="timestamp">The timestamp value to convert.</param>
		public static DateTime? ConvertStringToDateTime(string timestamp)
		{
			// verify
			if (String.IsNullOrEmpty(timestamp))
			{
				return null;
			}

			// handle Bayeux Date format
			DateTime date = DateTime.UtcNow;
			// AssumeUniversal together with AdjustToUniversal reads the zone-less string as UTC
			// and returns it with UTC kind, without shifting it by the local offset.
			if (ParseAssistant.TryParseExact(
					timestamp,
					TimestampFormat,
					System.Globalization.DateTimeFormatInfo.InvariantInfo,
					System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal,
					out date))
			{
				// Any string that does not match the format exactly falls through to null instead
				// of raising an exception.
				return date;
			}

			// when all else fails
			return null;
		}

		/// <summary>
		/// Creates a timestamp for the current date and time.
		/// </summary>
		public static string CurrentTimestamp()
		{
			// DateTime.Now is local, but ConvertDateTimeToString converts it to UTC, so the stamp
			// is the same as one taken from UtcNow.
			return ConvertDateTimeToString(DateTime.Now);
		}
		
		#endregion
	}
}
