/*
 * Describes a publishing client by its id and any records bound to it. Only the id setter marks
 * the object dirty. GetBoundRecord, GetBoundValueJson and GetBoundRecords return null when no
 * records are attached. GetBoundRecords hands out Clone() rather than the stored set.
 */
using System;

namespace VALMEBEX.WebSync.Core
{
	public class PublishingClient : Serializable
	{
		#region Properties

		string _Id;

		public string Id
		{
			get { return _Id; }
			set
			{
				_Id = value;
				IsDirty = true;
			}
		}

        internal BoundRecords BoundRecords { get; set; }
		#endregion

		#region Constructors

		public PublishingClient()
			: base() { }

		public PublishingClient(string id)
			: this(id, null) { }

		/// <summary>
		/// Does not chain to this(); the parameterless base constructor still runs implicitly.
		/// Setting Id through the property marks the new object dirty.
		/// </summary>
		public PublishingClient(string id, BoundRecords boundRecords)
		{
			Id = id;
			BoundRecords = boundRecords;
		}

		#endregion

		#region Methods

		public Record GetBoundRecord(string key)
		{
			if (BoundRecords == null)
				return null;

			return BoundRecords.GetRecord(key);
		}

		public string GetBoundValueJson(string key)
		{
			Record record = GetBoundRecord(key);
			if (record == null)
				return null;

			return record.ValueJson;
		}

		public BoundRecords GetBoundRecords()
		{
			if (BoundRecords == null)
				return null;

			return BoundRecords.Clone();
		}

		#region To/From JSON

		public string ToJson()
		{
			return ToJson(this);
		}

        public static string ToJson(PublishingClient publishingClient)
		{
			return Serializer.SerializePublishingClient(publishingClient);
		}

		public static PublishingClient FromJson(string publishingClientJson)
		{
			return Serializer.DeserializePublishingClient(publishingClientJson);
		}

		#endregion

		#endregion
	}
}
