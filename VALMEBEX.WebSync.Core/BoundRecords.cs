/*
 * Stores records in a dictionary under their Key and exposes them both as a keyed store and as an
 * ICollection<Record>. Every add, replace or removal that changes the contents sets IsDirty.
 * Enumeration, CopyOut and CopyTo hand out new Record copies. GetRecord, TryGetRecord, Records and
 * Clone expose the stored instances themselves. Conversion to and from JSON is delegated to
 * Serializer.
 */
using System;
using System.Collections.Generic;
namespace VALMEBEX.WebSync.Core {
    [Serializable()]
    public class BoundRecords : Serializable, ICollection<Record> {
        /// <summary>
        /// Each stored record's Key equals its dictionary key, because Add and SetRecord overwrite
        /// record.Key with the key they store it under.
        /// </summary>
        protected Dictionary<string, Record> Hash = new Dictionary<string, Record>();
        public Record[] CopyOut() {
            Record[] records = new Record[Hash.Count];
            CopyTo(records, 0);
            return records;
        }
        /// <summary>
        /// This is a shallow copy: the new collection holds the same Record instances, so a change
        /// made through either collection shows in both.
        /// </summary>
        public BoundRecords Clone() {
            BoundRecords boundRecords = new BoundRecords();
            foreach (Record record in Hash.Values) {
                boundRecords.Hash.Add(record.Key, record);
            }
            return boundRecords;
        }
        public Record GetRecord(string key) {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (Hash.ContainsKey(key))
            {
                return Hash[key];
            }
            return null;
        }
        /// <summary>
        /// A null record, or a record whose ValueJson is null, means delete. The key is removed if
        /// present, and IsDirty is set only when something was actually removed. Otherwise the
        /// record replaces any existing entry under that key.
        /// </summary>
        public void SetRecord(string key, Record record) {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (record == null || record.ValueJson == null)
            {
                if (Hash.ContainsKey(key))
                {
                    Hash.Remove(key);
                    IsDirty = true;
                }
            }
            else
            {
                // The record's own Key is overwritten so that it stays consistent with the
                // dictionary key.
                record.Key = key;
                Hash[key] = record;
                IsDirty = true;
            }
        }
        /// <summary>
        /// There is no null-key check here, unlike GetRecord. A null key reaches
        /// Dictionary.TryGetValue, which throws ArgumentNullException.
        /// </summary>
        public bool TryGetRecord(string key, out Record record) {
            return Hash.TryGetValue(key, out record);
        }
        /// <summary>
        /// Unlike SetRecord, this rejects a record without ValueJson. It also lets Dictionary.Add
        /// throw when the key is already present, instead of replacing the entry.
        /// </summary>
        public void Add(string key, Record record) {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (record == null)
            {
                throw new ArgumentNullException("record");
            }
            if (record.ValueJson == null)
            {
                throw new ArgumentException("The record must specify a value in JSON format.");
            }
            record.Key = key;
            Hash.Add(key, record);
            IsDirty = true;
        }
        public bool ContainsKey(string key) {
            return Hash.ContainsKey(key);
        }
        public ICollection<string> Keys {
            get {
                return Hash.Keys;
            }
        }
        public bool Remove(string key) {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (Hash.Remove(key))
            {
                IsDirty = true;
                return true;
            }
            return false;
        }
        public ICollection<Record> Records {
            get {
                return Hash.Values;
            }
        }
        public Record this[string key] {
            get {
                return GetRecord(key);
            }
            set {
                SetRecord(key, value);
            }
        }
        /// <summary>
        /// Uses the record's existing Key, so a record with a null Key reaches the other Add and
        /// throws ArgumentNullException.
        /// </summary>
        public void Add(Record record) {
            Add(record.Key, record);
            IsDirty = true;
        }
        void ICollection<Record>.Clear() {
            if (IsReadOnly)
            {
                throw new NotSupportedException();
            }
            if (0 < Hash.Count)
            {
                Hash.Clear();
                IsDirty = true;
            }
        }
        public bool Contains(Record record) {
            if (record.Key == null)
            {
                throw new ArgumentException("The record must specify a key.");
            }
            return Hash.ContainsKey(record.Key) && Hash[record.Key] == record;
        }
        /// <summary>
        /// Each element is a new Record with Key, ValueJson and Private copied, so edits made
        /// through the array do not reach the stored records.
        /// </summary>
        public void CopyTo(Record[] array, int arrayIndex) {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            if (arrayIndex < 0)
            {
                throw new ArgumentOutOfRangeException("arrayIndex");
            }
            // Example: with 3 records, a 5-element array and arrayIndex 3, 3 + 3 = 6 exceeds 5, so
            // the call throws before writing anything.
            if (arrayIndex + Hash.Count > array.Length)
            {
                throw new ArgumentException(
                    "The number of records in the source BoundRecords is greater than the available space " +
                    "from arrayIndex to the end of the destination array.");
            }
            foreach (Record record in Hash.Values) {
                Record copy = new Record();
                copy.Key = record.Key;
                copy.ValueJson = record.ValueJson;
                copy.Private = record.Private;
                array[arrayIndex++] = copy;
            }
        }
        public int Count {
            get {
                return Hash.Count;
            }
        }
        public bool IsReadOnly {
            get {
                return false;
            }
        }
        /// <summary>
        /// Matches by key only, so any record with the same Key removes the stored entry, even if
        /// it is a different instance.
        /// </summary>
        public bool Remove(Record record) {
            if (Hash.Remove(record.Key))
            {
                IsDirty = true;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Both enumerators walk a snapshot taken by CopyOut. The collection can therefore change
        /// during enumeration, and the records yielded are copies.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return CopyOut().GetEnumerator();
        }
        IEnumerator<Record> IEnumerable<Record>.GetEnumerator() {
            return new List<Record>(CopyOut()).GetEnumerator();
        }
        public string ToJson() {
            return ToJson(this);
        }
        public static string ToJson(BoundRecords boundRecords) {
            return Serializer.SerializeBoundRecords(boundRecords);
        }
        public static BoundRecords FromJson(string boundRecordsJson) {
            return Serializer.DeserializeBoundRecords(boundRecordsJson);
        }
    }
}
