using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// A keyed JSON value, optionally private. ValueJson is always either null or text that passed
    /// BaseSerializer.IsValidJson.
    /// </summary>
    [Serializable]
    public class Record
    {
        #region Public Properties

        /// <summary>
        /// The record key.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Null means unspecified. Equality and hashing treat null, false and true as three
        /// distinct values.
        /// </summary>
        private Boolean? _Private;

        /// <summary>
        /// Whether the record value is private and shouldn't be shared with also subscribed clients.
        /// </summary>
        public Boolean? Private { get { return _Private; } set { _Private = value; } }

        private String _ValueJson;

        /// <summary>
        /// The record value as a valid JSON.
        /// </summary>
        public string ValueJson
        {
            get
            {
                return _ValueJson;
            }
            set
            {
                // Null is allowed; any other text must be valid JSON. Since the constructors and
                // FromBayeux also assign through this setter, they throw too.
                if (value != null && !BaseSerializer.IsValidJson(value))
                {
                    throw new ArgumentException("The value is not valid JSON.");
                }

                _ValueJson = value;
            }
        }


        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Record"/> class.
        /// </summary>
        public Record() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Record"/> class.
        /// </summary>
        /// <param name="key">The record key.</param>
        public Record(string key) : this(key, null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Record"/> class.
        /// </summary>
        /// <param name="key">The record key.</param>
        /// <param name="valueJson">The record value as JSON.</param>
        public Record(string key, string valueJson) : this(key, valueJson, null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Record"/> class.
        /// </summary>
        /// <param name="key">The record key.</param>
        /// <param name="valueJson">The record value as JSON.</param>
        /// <param name="priv">Whether the record value is private and shouldn't be shared with also subscribed clients.</param>
        public Record(string key, string valueJson, Boolean? priv)
        {
            Key = key;
            // Goes through the validating setter, so this constructor throws ArgumentException for
            // text that is not JSON.
            ValueJson = valueJson;
            Private = priv;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Serializes this record to a JSON string representation of the record.
        /// </summary>
        /// <returns>A JSON string representation of the record.</returns>
        public string ToJson()
        {
            return ToJson(this);
        }

        /// <summary>
        /// Serializes a record to a JSON string representation of the record.
        /// </summary>
        /// <param name="record">The record to serialize.</param>
        /// <returns>A JSON string representation of the record.</returns>
        public static string ToJson(Record record)
        {
            // Serialization goes through BayeuxRecord, the shape used on the wire.
            return BayeuxRecord.ToJson(ToBayeux(record));
        }

        /// <summary>
        /// Returns an object from a JSON string representation of the record.
        /// </summary>
        /// <param name="recordJson">A JSON string representation of the record.</param>
        /// <returns>An object represented by the JSON string.</returns>
        public static Record FromJson(string recordJson)
        {
            return FromBayeux(BayeuxRecord.FromJson(recordJson));
        }

        /// <summary>
        /// Serializes a collection of records to a JSON string representation of the records.
        /// </summary>
        /// <param name="records">The records to serialize.</param>
        /// <returns>A JSON string representation of the records.</returns>
        public static string ToJsonMultiple(Record[] records)
        {
            return BayeuxRecord.ToJsonMultiple(ToBayeuxMultiple(records));
        }

        /// <summary>
        /// Returns a collection of objects from a JSON string representation of the records.
        /// </summary>
        /// <param name="recordJsons">A JSON string representation of the records.</param>
        /// <returns>A collection of objects represented by the JSON string.</returns>
        public static Record[] FromJsonMultiple(string recordJsons)
        {
            return FromBayeuxMultiple(BayeuxRecord.FromJsonMultiple(recordJsons));
        }

        #endregion

        #region Internal Methods

        internal static BayeuxRecord ToBayeux(Record record)
        {
            BayeuxRecord bayeuxRecord = new BayeuxRecord();
            bayeuxRecord.Key = record.Key;
            bayeuxRecord.Value = record.ValueJson;
            bayeuxRecord.Private = record.Private;

            return bayeuxRecord;
        }

        internal static Record FromBayeux(BayeuxRecord bayeuxRecord)
        {
            Record record = new Record();
            record.Key = bayeuxRecord.Key;
            // Values read from the wire are validated again by the setter.
            record.ValueJson = bayeuxRecord.Value;
            record.Private = bayeuxRecord.Private;

            return record;
        }

        internal static BayeuxRecord[] ToBayeuxMultiple(Record[] records)
        {
            // A null array throws; order is kept index by index.
            BayeuxRecord[] bayeuxRecords = new BayeuxRecord[records.Length];
            for (int x = 0; x < records.Length; x++)
            {
                bayeuxRecords[x] = ToBayeux(records[x]);
            }

            return bayeuxRecords;
        }

        internal static Record[] FromBayeuxMultiple(BayeuxRecord[] bayeuxRecords)
        {
            Record[] records = new Record[bayeuxRecords.Length];
            for (int x = 0; x < bayeuxRecords.Length; x++)
            {
                records[x] = FromBayeux(bayeuxRecords[x]);
            }

            return records;
        }

        #endregion

        #region Equality

        /// <summary>
        /// Returns a hash code for the current object.
        /// </summary>
        /// <returns>A hash code for the current object.</returns>
        public override int GetHashCode()
        {
            // Overflow wraps instead of throwing. With Key, ValueJson and Private all null the
            // hash is 17 * 23 + 0 = 391. It uses the same three fields as ==, so equal records
            // hash alike.
            unchecked
            {
                int hash = 17;

                // Null strings are skipped rather than hashed; this stays consistent because ==
                // only matches null with null.
                if (Key != null) { hash = hash * 23 + Key.GetHashCode(); }
                if (ValueJson != null) { hash = hash * 23 + ValueJson.GetHashCode(); }

                hash = hash * 23 + Private.GetHashCode();

                return hash;
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            // A non-Record argument becomes null, and null never equals this instance.
            Record record = obj as Record;
            return record == this;
        }

        /// <summary>
        /// Compares two records for equality.
        /// </summary>
        /// <param name="record1">The first record to compare.</param>
        /// <param name="record2">The second record to compare.</param>
        /// <returns>True if the two records are equal; otherwise, false.</returns>
        public static bool operator ==(Record record1, Record record2)
        {
            // handle the standard reasons first
            if (Object.ReferenceEquals(record1, record2)) { return true; }
            if ((object)record1 == null && (object)record2 == null) { return true; }
            // The casts to object keep these null checks from calling this operator again.
            if ((object)record1 == null || (object)record2 == null) { return false; }

            // A null ValueJson only equals another null, and this branch avoids calling Equals on
            // a null string.
            if (record1.ValueJson == null || record2.ValueJson == null)
            {
                return String.Equals(record1.Key, record2.Key, StringComparison.Ordinal)
                    && record1.Private.Equals(record2.Private)
                    && record1.ValueJson == null && record2.ValueJson == null;
            }
            else
            {
                // The JSON text is compared ordinally, so the same data with different spacing or
                // property order is unequal.
                return String.Equals(record1.Key, record2.Key, StringComparison.Ordinal)
                    && record1.Private.Equals(record2.Private)
                    && record1.ValueJson.Equals(record2.ValueJson, StringComparison.Ordinal);
            }
        }

        /// <summary>
        /// Compares two records for inequality.
        /// </summary>
        /// <param name="record1">The first record to compare.</param>
        /// <param name="record2">The second record to compare.</param>
        /// <returns>True if the two records are not equal; otherwise, false.</returns>
        public static bool operator !=(Record record1, Record record2)
        {
            return !(record1 == record2);
        }

        #endregion
    }
}
