/*
 * Turns bound records, clients, channels, errors and extensions into JSON and back by pairing each
 * public method with a per-type callback handed to BaseSerializer. The serializing callbacks
 * append name:value or element text to the StringBuilder they are given. The deserializing ones
 * receive one name and value, or one element, at a time and store it on the target. Nested values
 * reuse the same entry points, so a client's bound records go through SerializeBoundRecords and
 * each record through BayeuxSerializer. The class holds no state; every method is static.
 */
using System.Collections.Generic;
using System.Text;

namespace VALMEBEX.WebSync.Core
{
    public class Serializer
    {
        #region Serializing

        /// <summary>
        /// Serializes the bound records collection.
        /// </summary>
        /// <param name="boundRecords">The bound records collection.</param>
        /// <returns>The serialized JSON.</returns>
        public static string SerializeBoundRecords(BoundRecords boundRecords)
        {
            // Each entry maps a record key to the record payload built by Record.ToBayeux and
            // BayeuxSerializer.SerializeRecord.
            return BaseSerializer.SerializeObjectJson(boundRecords, AssignFromBoundRecords);
        }

        internal static void AssignFromBoundRecords(BoundRecords boundRecords, StringBuilder json)
        {
            // The property name written is record.Key, not the lookup key; deserializing passes
            // that name back as the key to Add.
            foreach (string key in boundRecords.Keys)
            {
                Record record = boundRecords.GetRecord(key);

                // Only records whose Private is exactly true are left out; null and false are
                // written. For example, key "a" with Private null gives "a":{...}, while Private
                // true writes nothing, so private records never survive a round trip.
                if (!(record.Private == true))
                {
                    // Every entry, the last one included, ends with a comma.
                    json.Append(BaseSerializer.SerializeString(record.Key) + ":" + BayeuxSerializer.SerializeRecord(Record.ToBayeux(record)) + ",");
                }
            }
        }

        /// <summary>
        /// Serializes the subscribed client.
        /// </summary>
        /// <param name="subscribedClient">The subscribed client.</param>
        /// <returns>The serialized JSON.</returns>
        public static string SerializeSubscribedClient(SubscribedClient subscribedClient)
        {
            return BaseSerializer.SerializeObjectJson(subscribedClient, AssignFromSubscribedClient);
        }

        internal static void AssignFromSubscribedClient(SubscribedClient subscribedClient, StringBuilder json)
        {
            // Id is written only when non-empty, so an empty-string Id is not written and is not
            // restored as empty.
            if (!string.IsNullOrEmpty(subscribedClient.Id))
            {
                json.Append(BaseSerializer.SerializeString("id") + ":" + BaseSerializer.SerializeString(subscribedClient.Id) + ",");
            }

            // Bound records nest as the object from SerializeBoundRecords, so their private
            // records are dropped here too.
            if (subscribedClient.BoundRecords != null)
            {
                json.Append(BaseSerializer.SerializeString("boundRecords") + ":" + SerializeBoundRecords(subscribedClient.BoundRecords) + ",");
            }
        }

        /// <summary>
        /// Serializes the subscribed client array.
        /// </summary>
        /// <param name="subscribedClients">The subscribed clients.</param>
        /// <returns>The serialized JSON.</returns>
        public static string SerializeSubscribedClientArray(SubscribedClient[] subscribedClients)
        {
            return BaseSerializer.SerializeObjectArrayJson(subscribedClients, SerializeSubscribedClientObjects);
        }

        internal static void SerializeSubscribedClientObjects(SubscribedClient[] subscribedClients, StringBuilder json)
        {
            foreach (SubscribedClient subscribedClient in subscribedClients)
            {
                // Each element is a complete client object from SerializeSubscribedClient,
                // followed by a comma.
                json.Append(SerializeSubscribedClient(subscribedClient) + ",");
            }
        }

        /// <summary>
        /// Serializes the publishing client.
        /// </summary>
        /// <param name="publishingClient">The publishing client.</param>
        /// <returns>The serialized JSON.</returns>
        public static string SerializePublishingClient(PublishingClient publishingClient)
        {
            return BaseSerializer.SerializeObjectJson(publishingClient, AssignFromPublishingClient);
        }

        /// <summary>
        /// Mirrors AssignFromSubscribedClient, with the same two optional properties under the same
        /// names.
        /// </summary>
        internal static void AssignFromPublishingClient(PublishingClient publishingClient, StringBuilder json)
        {
            if (!string.IsNullOrEmpty(publishingClient.Id))
            {
                json.Append(BaseSerializer.SerializeString("id") + ":" + BaseSerializer.SerializeString(publishingClient.Id) + ",");
            }

            if (publishingClient.BoundRecords != null)
            {
                json.Append(BaseSerializer.SerializeString("boundRecords") + ":" + SerializeBoundRecords(publishingClient.BoundRecords) + ",");
            }
        }

        /// <summary>
        /// Serializes the subscribed channels.
        /// </summary>
        /// <param name="subscribedChannels">The subscribed channels.</param>
        /// <returns>The serialized JSON.</returns>
        public static string SerializeSubscribedChannels(SubscribedChannels subscribedChannels)
        {
            // The collection is copied to a string array because the array callback takes T[];
            // each channel becomes one JSON string element.
            return BaseSerializer.SerializeObjectArrayJson(subscribedChannels.ToArray(), AssignFromSubscribedChannels);
        }

        internal static void AssignFromSubscribedChannels(string[] subscribedChannels, StringBuilder json)
        {
            foreach (string subscribedChannel in subscribedChannels)
            {
                json.Append(BaseSerializer.SerializeString(subscribedChannel) + ",");
            }
        }

        /// <summary>
        /// Serializes the error.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <returns>The serialized error.</returns>
        public static string SerializeError(Error error)
        {
            return BaseSerializer.SerializeObjectJson(error, SerializeErrorProperties);
        }

        /// <summary>
        /// Only the message is written, under the name "error"; an error with a null or empty
        /// message serializes with no properties.
        /// </summary>
        internal static void SerializeErrorProperties(Error error, StringBuilder json)
        {
            // check the message
            if (!string.IsNullOrEmpty(error.Message))
            {
                json.Append(BaseSerializer.SerializeString("error") + ":" + BaseSerializer.SerializeString(error.Message) + ",");
            }
        }

        /// <summary>
        /// Serializes the extensions.
        /// </summary>
        /// <param name="extensions">The extensions.</param>
        /// <returns>The serialized JSON.</returns>
        public static string SerializeExtensions(Extensions extensions)
        {
            return BaseSerializer.SerializeObjectJson(extensions, SerializeExtensionsProperties);
        }

        internal static void SerializeExtensionsProperties(Extensions extensions, StringBuilder json)
        {
            foreach (string name in extensions.Names)
            {
                // Values go through SerializeRaw rather than SerializeString, so each stored value
                // is inserted as it is instead of being quoted; names come from extensions.Names.
                json.Append(BaseSerializer.SerializeString(name) + ":" + BaseSerializer.SerializeRaw(extensions.GetValueJson(name)) + ",");
            }
        }

        #endregion

        #region Deserializing

        /// <summary>
        /// Deserializes the bound records collection.
        /// </summary>
        /// <param name="boundRecordsJson">The bound records collection JSON.</param>
        /// <returns>The deserialized bound records collection.</returns>
        public static BoundRecords DeserializeBoundRecords(string boundRecordsJson)
        {
            return BaseSerializer.DeserializeObjectJson<BoundRecords>(boundRecordsJson, AssignToBoundRecords);
        }

        internal static void AssignToBoundRecords(BoundRecords boundRecords, string name, string value)
        {
            // The name is unquoted to form the key, and the value runs through BayeuxSerializer
            // and Record.FromBayeux. Setting ValueJson there throws ArgumentException when the
            // record value fails BaseSerializer.IsValidJson.
            boundRecords.Add(BaseSerializer.DeserializeString(name), Record.FromBayeux(BayeuxSerializer.DeserializeRecord(value)));
        }

        /// <summary>
        /// Deserializes the subscribed client.
        /// </summary>
        /// <param name="subscribedClientJson">The subscribed client JSON.</param>
        /// <returns>The deserialized subscribed client.</returns>
        public static SubscribedClient DeserializeSubscribedClient(string subscribedClientJson)
        {
            return BaseSerializer.DeserializeObjectJson<SubscribedClient>(subscribedClientJson, AssignToSubscribedClient);
        }

        internal static void AssignToSubscribedClient(SubscribedClient subscribedClient, string name, string value)
        {
            // Names are matched after unquoting, with exact case; any other property falls through
            // the switch and is skipped without error.
            switch (BaseSerializer.DeserializeString(name))
            {
                case "id":
                    {
                        subscribedClient.Id = BaseSerializer.DeserializeString(value);
                        break;
                    }

                case "boundRecords":
                    {
                        // Nested bound records take the same path as a direct call to
                        // DeserializeBoundRecords, including its JSON validation.
                        subscribedClient.BoundRecords = DeserializeBoundRecords(value);
                        break;
                    }
            }
        }

        /// <summary>
        /// Deserializes the subscribed client array.
        /// </summary>
        /// <param name="subscribedClientsJson">The subscribed client array JSON.</param>
        /// <returns>The deserialized subscribed clients.</returns>
        public static SubscribedClient[] DeserializeSubscribedClientArray(string subscribedClientsJson)
        {
            List<SubscribedClient> subscribedClients = BaseSerializer.DeserializeObjectArrayJson<SubscribedClient>(subscribedClientsJson, DeserializeSubscribedClientArrayCallback);
            // A null list from BaseSerializer yields null rather than an empty array, so callers
            // must check for null.
            return subscribedClients != null ? subscribedClients.ToArray() : null;
        }

        internal static void DeserializeSubscribedClientArrayCallback(List<SubscribedClient> subscribedClients, string subscribedClientJson)
        {
            // Called once per array element with that element's JSON; each decoded client is
            // appended in call order.
            subscribedClients.Add(DeserializeSubscribedClient(subscribedClientJson));
        }

        /// <summary>
        /// Deserializes the publishing client.
        /// </summary>
        /// <param name="publishingClientJson">The publishing client JSON.</param>
        /// <returns>The deserialized publishing client.</returns>
        public static PublishingClient DeserializePublishingClient(string publishingClientJson)
        {
            return BaseSerializer.DeserializeObjectJson<PublishingClient>(publishingClientJson, AssignToPublishingClient);
        }

        internal static void AssignToPublishingClient(PublishingClient publishingClient, string name, string value)
        {
            // Same property names and matching rules as AssignToSubscribedClient; unknown names
            // are ignored.
            switch (BaseSerializer.DeserializeString(name))
            {
                case "id":
                    {
                        publishingClient.Id = BaseSerializer.DeserializeString(value);
                        break;
                    }

                case "boundRecords":
                    {
                        publishingClient.BoundRecords = DeserializeBoundRecords(value);
                        break;
                    }
            }
        }

        /// <summary>
        /// Deserializes the subscribed channels.
        /// </summary>
        /// <param name="subscribedChannelsJson">The subscribed channel JSON.</param>
        /// <returns>The deserialized subscribed channels.</returns>
        public static SubscribedChannels DeserializeSubscribedChannels(string subscribedChannelsJson)
        {
            string[] channelsList = BaseSerializer.DeserializeStringArray(subscribedChannelsJson);
            // A null string array gives null rather than an empty collection; otherwise the
            // channels are copied into a new SubscribedChannels list.
            return channelsList != null ? new SubscribedChannels(channelsList) : null;
        }

        internal static void AssignToSubscribedChannels(List<string> subscribedChannels, string value)
        {
            // Unquotes one JSON string element and appends it to the list.
            subscribedChannels.Add(BaseSerializer.DeserializeString(value));
        }

        /// <summary>
        /// Deserializes the error.
        /// </summary>
        /// <param name="errorJson">The error JSON.</param>
        /// <returns>The deserialized error.</returns>
        public static Error DeserializeError(string errorJson)
        {
            return BaseSerializer.DeserializeObjectJson<Error>(errorJson, DeserializeErrorProperty);
        }

        internal static void DeserializeErrorProperty(Error error, string name, string value)
        {
            // Only the "error" property is read; anything else in the JSON is ignored.
            switch (BaseSerializer.DeserializeString(name))
            {
                case "error":
                    {
                        error.Message = BaseSerializer.DeserializeString(value);
                        break;
                    }
            }
        }

        /// <summary>
        /// Deserializes the extensions.
        /// </summary>
        /// <param name="extensionsJson">The extensions JSON.</param>
        /// <returns>The deserialized extensions.</returns>
        public static Extensions DeserializeExtensions(string extensionsJson)
        {
            return BaseSerializer.DeserializeObjectJson<Extensions>(extensionsJson, DeserializeExtensionsProperty);
        }

        private static void DeserializeExtensionsProperty(Extensions extensions, string name, string value)
        {
            // The value goes through DeserializeRaw, the counterpart of the SerializeRaw used when
            // writing, and is stored with SetValueJson under the unquoted name.
            extensions.SetValueJson(BaseSerializer.DeserializeString(name), BaseSerializer.DeserializeRaw(value));
        }

        #endregion
    }
}
