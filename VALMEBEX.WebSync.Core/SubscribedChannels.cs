using System;
using System.Collections;
using System.Collections.Generic;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// An ordered list of channel names. Duplicates are kept, as in the List beneath. Every member
    /// that changes the list sets IsDirty, and a new mutator must do the same or its change goes
    /// unflagged.
    /// </summary>
    public class SubscribedChannels : Serializable, ICollection<string>
    {
        #region Member Variables

        private List<string> List;

        #endregion

        #region Constructors

        public SubscribedChannels()
        {
            List = new List<string>();
        }

        public SubscribedChannels(int capacity)
        {
            List = new List<string>(capacity);
        }

        public SubscribedChannels(IEnumerable<string> collection)
        {
            // The names are copied. A null collection throws ArgumentNullException from the List
            // constructor.
            List = new List<string>(collection);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies the elements of the collection to a new array.
        /// </summary>
        /// <returns>An array containing copies of the elements.</returns>
        public string[] ToArray()
        {
            return List.ToArray();
        }

        public int IndexOf(string channel)
        {
            // Gives -1 when the channel is absent. Matching is ordinal and case-sensitive, so
            // "/Room" does not find "/room".
            return List.IndexOf(channel);
        }

        internal void Insert(int index, string channel)
        {
            List.Insert(index, channel);
            IsDirty = true;
        }

        internal void RemoveAt(int index)
        {
            List.RemoveAt(index);
            IsDirty = true;
        }
        #endregion

        #region Indexers

        public string this[int index]
        {
            get { return List[index]; }
            // Only the getter is public. Outside the assembly the list changes only through Add,
            // Remove and Clear.
            internal set
            {
                List[index] = value;
                IsDirty = true;
            }
        }

        #endregion

        #region Implementation of ICollection

        #region ICollection<string> Members

        public void Add(string channel)
        {
            List.Add(channel);
            IsDirty = true;
        }

        public bool Contains(string channel)
        {
            return List.Contains(channel);
        }

        public void CopyTo(string[] array, int arrayIndex)
        {
            List.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return List.Count; }
        }

        public void Clear()
        {
            // Marks the list dirty even when it was already empty.
            List.Clear();
            IsDirty = true;
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(string channel)
        {
            bool result = List.Remove(channel);
            // IsDirty is set only when a name was actually removed, so removing an absent channel
            // leaves the flag as it was.
            if (result) { IsDirty = true; }

            return result;
        }

        #endregion

        #region IEnumerable<string> Members

        /// <summary>
        /// Enumerates the live list, so changing it during a foreach throws
        /// InvalidOperationException. ToArray gives a copy that can be walked while changing.
        /// </summary>
        public IEnumerator<string> GetEnumerator()
        {
            return List.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return List.GetEnumerator();
        }

        #endregion
        #endregion
        #region Serializing

        /// <summary>
        /// Serializes this subscribed channels to a JSON string representation of the subscribed channels.
        /// </summary>
        /// <returns>A JSON string representation of the subscribed channels.</returns>
        public string ToJson()
        {
            return ToJson(this);
        }

        /// <summary>
        /// Serializes a subscribed channels to a JSON string representation of the subscribed channels.
        /// </summary>
        /// <param name="subscribedChannels">The subscribed channels to serialize.</param>
        /// <returns>A JSON string representation of the subscribed channels.</returns>
        public static string ToJson(SubscribedChannels subscribedChannels)
        {
            return Serializer.SerializeSubscribedChannels(subscribedChannels);
        }

        /// <summary>
        /// Returns a subscribed channel collection from a JSON string representation of the subscribed channels.
        /// </summary>
        /// <param name="subscribedChannelsJson">A JSON string representation of the subscribed channel collection.</param>
        /// <returns>A subscribed channel collection represented by the JSON string.</returns>
        public static SubscribedChannels FromJson(string subscribedChannelsJson)
        {
            return Serializer.DeserializeSubscribedChannels(subscribedChannelsJson);
        }

        #endregion
    }
}
