using System;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Changing Id marks the client dirty, while setting BoundRecords does not.
    /// </summary>
    public class SubscribedClient : Serializable
    {
        #region Constructors

        public SubscribedClient()
        {
        }

        public SubscribedClient(string id)
            : this(id, null)
        {
        }

        /// <summary>
        /// Id is set through its property, so a client built here starts out dirty. The
        /// parameterless constructor leaves the dirty flag untouched.
        /// </summary>
        public SubscribedClient(string id, BoundRecords boundRecords)
        {
            Id = id;
            BoundRecords = boundRecords;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The clients unique ID.
        /// </summary>
        private string _Id;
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

        #region Public Methods

        /// <summary>
        /// Returns the record object for the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The record object.</returns>
        public Record GetBoundRecord(string key)
        {
            // Returns null when the client has no bound records.
            return BoundRecords == null ? null : BoundRecords.GetRecord(key);
        }

        /// <summary>
        /// Returns the value JSON for the specified record key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The value JSON.</returns>
        public string GetBoundValueJson(string key)
        {
            // Null when there are no bound records or no record comes back for key.
            Record record = GetBoundRecord(key);
            return record == null ? null : record.ValueJson;
        }

        /// <summary>
        /// Returns a copy of all the bound records.
        /// </summary>
        /// <returns>The bound records.</returns>
        public BoundRecords GetBoundRecords()
        {
            // Returns a clone, so changes to the result do not reach this client's records.
            // Returns null when there are none.
            return BoundRecords == null ? null : BoundRecords.Clone();
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Serializes this subscribed client to a JSON string representation of the client.
        /// </summary>
        /// <returns>A JSON string representation of the client.</returns>
        public string ToJson()
        {
            return ToJson(this);
        }

        /// <summary>
        /// Serializes a subscribed client to a JSON string representation of the subscribed client.
        /// </summary>
        /// <param name="subscribedClient">The client to serialize.</param>
        /// <returns>A JSON string representation of the subscribed client.</returns>
        public static string ToJson(SubscribedClient subscribedClient)
        {
            return Serializer.SerializeSubscribedClient(subscribedClient);
        }

        /// <summary>
        /// Returns a subscribed client from a JSON string representation of the client.
        /// </summary>
        /// <param name="subscribedClientJson">A JSON string representation of the subscribed client.</param>
        /// <returns>A subscribed client represented by the JSON string.</returns>
        public static SubscribedClient FromJson(string subscribedClientJson)
        {
            return Serializer.DeserializeSubscribedClient(subscribedClientJson);
        }

        /// <summary>
        /// Serializes a collection of subscribed client objects to a JSON string representation of the clients.
        /// </summary>
        /// <param name="subscribedClients">The clients to serialize.</param>
        /// <returns>A JSON string representation of the subscribed clients.</returns>
        public static string ToJsonMultiple(SubscribedClient[] subscribedClients)
        {
            return Serializer.SerializeSubscribedClientArray(subscribedClients);
        }

        /// <summary>
        /// Returns a collection of subscribed client objects from a JSON string representation of the clients.
        /// </summary>
        /// <param name="subscribedClientsJson">A JSON string representation of the subscribed clients.</param>
        /// <returns>A collection of subscribed client objects represented by the JSON string.</returns>
        public static SubscribedClient[] FromJsonMultiple(string subscribedClientsJson)
        {
            return Serializer.DeserializeSubscribedClientArray(subscribedClientsJson);
        }

        #endregion
    }
}
