using System;

namespace VALMEBEX.WebSync.Core
{
	/// <summary>
	/// Represents a record of a channel.
	/// </summary>
	public class BayeuxRecord : Serializable
	{
		#region Private Members

		private string _Key;
		/// <summary>
		/// Nullable so an unset flag can be told apart from false.
		/// </summary>
		private bool? _Private;
		private string _Value;

		#endregion

		#region Properties

		/// <summary>
		/// The unique key within the channel that identifies the record.
		/// </summary>
		public string Key
		{
			get
			{
				return _Key;
			}
			set
			{
				_Key = value;
				// Marks the record dirty so it no longer matches its Serialized JSON.
				IsDirty = true;
			}
		}

		/// <summary>
		/// Whether the record has been marked as private, i.e. should not be delivered to subscribers.
		/// </summary>
		public bool? Private
		{
			get
			{
				return _Private;
			}
			set
			{
				_Private = value;
				IsDirty = true;
			}
		}

		/// <summary>
		/// JSON that represents the value of the record.
		/// </summary>
		/// <exception cref="ArgumentException">Raised when setting if the value is not JSON.</exception>
		public string Value
		{
			get
			{
				return _Value;
			}
			set
			{
				// Null skips validation; invalid JSON throws before anything is stored, so a
				// failed set changes neither Value nor IsDirty.
				if (value != null && !BaseSerializer.IsValidJson(value))
				{
					throw new ArgumentException("The value is not valid JSON.");
				}

				_Value = value;
				// Set only after validation succeeds, so a rejected value never marks the record
				// dirty.
				IsDirty = true;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Serializes the source to JSON.
		/// </summary>
		public string ToJson()
		{
			return ToJson(this);
		}

		/// <summary>
		/// Serializes the source to JSON.
		/// </summary>
		/// <param name="record">Source to serialize.</param>
		public static string ToJson(BayeuxRecord record)
		{
			return BayeuxSerializer.SerializeRecord(record);
		}

		/// <summary>
		/// Deserializes the JSON into a new object instance.
		/// </summary>
		/// <param name="recordJson">Source to deserialize.</param>
		public static BayeuxRecord FromJson(string recordJson)
		{
			return BayeuxSerializer.DeserializeRecord(recordJson);
		}
		
		/// <summary>
		/// Serializes the sources to JSON.
		/// </summary>
		/// <param name="records">Sources to serialize.</param>
		public static string ToJsonMultiple(BayeuxRecord[] records)
		{
			// The whole array is handled by the serializer in one call, producing a single JSON
			// array rather than joined objects.
			return BayeuxSerializer.SerializeRecordArray(records);
		}

		/// <summary>
		/// Serializes the JSON into new object instances.
		/// </summary>
		/// <param name="recordsJson">Source to deserialize.</param>
		public static BayeuxRecord[] FromJsonMultiple(string recordsJson)
		{
			// Returns new instances; existing records are not updated from the JSON.
			return BayeuxSerializer.DeserializeRecordArray(recordsJson);
		}

		#endregion
	}
}
