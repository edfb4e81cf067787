/*
 * Converts Bayeux protocol objects (advice, records, messages and publications) to and from JSON
 * text by hand. Each public Serialize method passes the object and a property-writer callback to
 * BaseSerializer. The writer appends "name":value pairs, each ending in a comma, and nested
 * advice, record arrays and connection types recurse through the other public methods here. Each
 * public Deserialize method passes BaseSerializer a per-property callback that receives the name
 * as JSON text and the value as JSON text. The callback decodes the name, assigns the matching
 * field and skips names it does not know. Enum properties map to fixed lowercase strings, and an
 * unrecognised string throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Text;
namespace VALMEBEX.WebSync.Core {
    internal class BayeuxSerializer {
        /// <summary>
        /// Shared fields come first, then the callback-polling and long-polling overrides, each
        /// written as a complete child object.
        /// </summary>
        public static string SerializeAdvice(BayeuxAdvice advice) {
            return BaseSerializer.SerializeObjectJson<BayeuxAdvice>(advice, SerializeAdviceProperties);
        }
        /// <summary>
        /// BayeuxAdvice is passed straight to the base-advice writer, so hosts, interval and
        /// reconnect are written first. Each per-transport override is a full BayeuxBaseAdvice
        /// serialized on its own, for example "long-polling":{...}.
        /// </summary>
        internal static void SerializeAdviceProperties(BayeuxAdvice advice, StringBuilder json) {
            SerializeBaseAdviceProperties(advice, json);
            // A null override is left out entirely rather than written as null, so the pair
            // appears only when the override is set.
            if (advice.CallbackPolling != null)
            {
                json.Append(BaseSerializer.SerializeString("callback-polling") + ":" + SerializeBaseAdvice(advice.CallbackPolling) + ",");
            }
            if (advice.LongPolling != null)
            {
                json.Append(BaseSerializer.SerializeString("long-polling") + ":" + SerializeBaseAdvice(advice.LongPolling) + ",");
            }
        }
        public static BayeuxAdvice DeserializeAdvice(string adviceJson) {
            return BaseSerializer.DeserializeObjectJson<BayeuxAdvice>(adviceJson, DeserializeAdviceProperty);
        }
        /// <summary>
        /// The two transport keys are checked first. Any other name falls through to the
        /// base-advice handler, so hosts, interval and reconnect are filled on the same object.
        /// These keys use the same strings as the connection types.
        /// </summary>
        internal static void DeserializeAdviceProperty(BayeuxAdvice advice, string name, string value) {
            if (BaseSerializer.DeserializeString(name) == "long-polling")
            {
                advice.LongPolling = DeserializeBaseAdvice(value);
            }
            else
            {
                if (BaseSerializer.DeserializeString(name) == "callback-polling")
                {
                    advice.CallbackPolling = DeserializeBaseAdvice(value);
                }
                else
                {
                    DeserializeBaseAdviceProperty(advice, name, value);
                }
            }
        }
        public static string SerializeBaseAdvice(BayeuxBaseAdvice baseAdvice) {
            return BaseSerializer.SerializeObjectJson<BayeuxBaseAdvice>(baseAdvice, SerializeBaseAdviceProperties);
        }
        /// <summary>
        /// Each pair is written only when its field is set, so an advice with nothing set adds no
        /// pairs. Hosts is written as a JSON string array, and reconnect goes through the enum
        /// mapping below.
        /// </summary>
        internal static void SerializeBaseAdviceProperties(BayeuxBaseAdvice baseAdvice, StringBuilder json) {
            if (baseAdvice.Hosts != null)
            {
                json.Append(BaseSerializer.SerializeString("hosts") + ":" + BaseSerializer.SerializeStringArray(baseAdvice.Hosts) + ",");
            }
            if (baseAdvice.Interval.HasValue)
            {
                json.Append(BaseSerializer.SerializeString("interval") + ":" + BaseSerializer.SerializeInteger(baseAdvice.Interval) + ",");
            }
            if (baseAdvice.Reconnect.HasValue)
            {
                json.Append(BaseSerializer.SerializeString("reconnect") + ":" + SerializeReconnectAdvice(baseAdvice.Reconnect.Value) + ",");
            }
        }
        public static BayeuxBaseAdvice DeserializeBaseAdvice(string baseAdviceJson) {
            return BaseSerializer.DeserializeObjectJson<BayeuxBaseAdvice>(baseAdviceJson, DeserializeBaseAdviceProperty);
        }
        /// <summary>
        /// Names other than hosts, interval and reconnect are ignored, so unknown advice fields are
        /// dropped without error.
        /// </summary>
        internal static void DeserializeBaseAdviceProperty(BayeuxBaseAdvice advice, string name, string value) {
            if (BaseSerializer.DeserializeString(name) == "hosts")
            {
                advice.Hosts = BaseSerializer.DeserializeStringArray(value);
            }
            else
            {
                if (BaseSerializer.DeserializeString(name) == "interval")
                {
                    advice.Interval = BaseSerializer.DeserializeInteger(value);
                }
                else
                {
                    if (BaseSerializer.DeserializeString(name) == "reconnect")
                    {
                        // An unrecognised reconnect string makes DeserializeReconnectAdvice throw
                        // ArgumentException from inside this callback.
                        advice.Reconnect = DeserializeReconnectAdvice(value);
                    }
                }
            }
        }
        /// <summary>
        /// Retry, Handshake and None map to "retry", "handshake" and "none". Any other enum value
        /// leaves value null, and that null is passed to SerializeString unchanged.
        /// </summary>
        public static string SerializeReconnectAdvice(BayeuxReconnectAdvice reconnectAdvice) {
            string value = null;
            if (reconnectAdvice == BayeuxReconnectAdvice.Retry)
            {
                value = "retry";
            }
            else
            {
                if (reconnectAdvice == BayeuxReconnectAdvice.Handshake)
                {
                    value = "handshake";
                }
                else
                {
                    if (reconnectAdvice == BayeuxReconnectAdvice.None)
                    {
                        value = "none";
                    }
                }
            }
            return BaseSerializer.SerializeString(value);
        }
        /// <summary>
        /// The input is JSON text, so it is decoded with DeserializeString before each comparison.
        /// The decoded text is compared with ==, so only these three exact strings are accepted.
        /// </summary>
        public static BayeuxReconnectAdvice DeserializeReconnectAdvice(string reconnectAdviceJson) {
            if (BaseSerializer.DeserializeString(reconnectAdviceJson) == "retry")
            {
                return BayeuxReconnectAdvice.Retry;
            }
            else
            {
                if (BaseSerializer.DeserializeString(reconnectAdviceJson) == "handshake")
                {
                    return BayeuxReconnectAdvice.Handshake;
                }
                else
                {
                    if (BaseSerializer.DeserializeString(reconnectAdviceJson) == "none")
                    {
                        return BayeuxReconnectAdvice.None;
                    }
                }
            }

            // Reached whenever the decoded text matches none of the three strings, so there is no
            // default reconnect value.
            throw new ArgumentException("Unknown reconnect advice.");
        }
        public static string SerializeRecord(BayeuxRecord record) {
            return BaseSerializer.SerializeObjectJson<BayeuxRecord>(record, SerializeRecordProperties);
        }
        /// <summary>
        /// Key and value are skipped when null or empty. Private is written only when it is true,
        /// so a false Private and an unset Private both produce no pair.
        /// </summary>
        internal static void SerializeRecordProperties(BayeuxRecord record, StringBuilder json) {
            if (!string.IsNullOrEmpty(record.Key))
            {
                json.Append(BaseSerializer.SerializeString("key") + ":" + BaseSerializer.SerializeString(record.Key) + ",");
            }
            if (record.Private.GetValueOrDefault())
            {
                json.Append(BaseSerializer.SerializeString("private") + ":" + BaseSerializer.SerializeBoolean(record.Private) + ",");
            }
            if (!string.IsNullOrEmpty(record.Value))
            {
                // Value already holds JSON text, so it goes through SerializeRaw instead of being
                // quoted as a string.
                json.Append(BaseSerializer.SerializeString("value") + ":" + BaseSerializer.SerializeRaw(record.Value) + ",");
            }
        }
        public static BayeuxRecord DeserializeRecord(string recordJson) {
            return BaseSerializer.DeserializeObjectJson<BayeuxRecord>(recordJson, DeserializeRecordProperty);
        }
        /// <summary>
        /// Each comparison decodes the name again, and names that match nothing are ignored.
        /// </summary>
        internal static void DeserializeRecordProperty(BayeuxRecord record, string name, string value) {
            if (BaseSerializer.DeserializeString(name) == "key")
            {
                record.Key = BaseSerializer.DeserializeString(value);
            }
            else
            {
                if (BaseSerializer.DeserializeString(name) == "private")
                {
                    record.Private = BaseSerializer.DeserializeBoolean(value);
                }
                else
                {
                    if (BaseSerializer.DeserializeString(name) == "value")
                    {
                        // The value is kept as JSON text, which mirrors the raw write in
                        // SerializeRecordProperties.
                        record.Value = BaseSerializer.DeserializeRaw(value);
                    }
                }
            }
        }
        public static string SerializeRecordArray(BayeuxRecord[] records) {
            return BaseSerializer.SerializeObjectArrayJson<BayeuxRecord>(records, SerializeRecordObjects);
        }
        /// <summary>
        /// BaseSerializer calls this with the StringBuilder for the array body. Each record becomes
        /// one complete object followed by a comma.
        /// </summary>
        internal static void SerializeRecordObjects(BayeuxRecord[] records, StringBuilder json) {
            foreach (BayeuxRecord record in records)
            {
                json.Append(SerializeRecord(record) + ",");
            }
        }
        /// <summary>
        /// A null list from BaseSerializer comes back as a null array, not an empty one, so callers
        /// can tell an absent array from an empty one.
        /// </summary>
        public static BayeuxRecord[] DeserializeRecordArray(string recordsJson) {
            List<BayeuxRecord> records = BaseSerializer.DeserializeObjectArrayJson<BayeuxRecord>(recordsJson, DeserializeRecordObject);
            if (records != null)
            {
                return records.ToArray();
            }

            return null;
        }
        /// <summary>
        /// Called once for each element's JSON text, so records are added in input order.
        /// </summary>
        internal static void DeserializeRecordObject(List<BayeuxRecord> records, string json) {
            records.Add(DeserializeRecord(json));
        }
        public static string SerializeMessage(BayeuxMessage message) {
            return BaseSerializer.SerializeObjectJson<BayeuxMessage>(message, SerializeMessageProperties);
        }
        /// <summary>
        /// Every field is optional: reference fields are written only when non-null, and nullable
        /// fields only when they have a value. Advice, binding, connection types and subscription
        /// recurse into their own serializers. Ext and data are copied in as raw JSON, so their
        /// text must already be valid JSON for the output to be valid.
        /// </summary>
        internal static void SerializeMessageProperties(BayeuxMessage message, StringBuilder json) {
            if (message.Advice != null)
            {
                json.Append(BaseSerializer.SerializeString("advice") + ":" + SerializeAdvice(message.Advice) + ",");
            }
            if (message.Binding != null)
            {
                json.Append(BaseSerializer.SerializeString("binding") + ":" + SerializeRecordArray(message.Binding) + ",");
            }
            if (message.Channel != null)
            {
                json.Append(BaseSerializer.SerializeString("channel") + ":" + BaseSerializer.SerializeString(message.Channel) + ",");
            }
            if (message.ClientId != null)
            {
                json.Append(BaseSerializer.SerializeString("clientId") + ":" + BaseSerializer.SerializeString(message.ClientId) + ",");
            }
            if (message.ConnectionType.HasValue)
            {
                json.Append(BaseSerializer.SerializeString("connectionType") + ":" + SerializeConnectionType(message.ConnectionType.Value) + ",");
            }
            if (message.Error != null)
            {
                json.Append(BaseSerializer.SerializeString("error") + ":" + BaseSerializer.SerializeString(message.Error) + ",");
            }
            if (message.Id != null)
            {
                json.Append(BaseSerializer.SerializeString("id") + ":" + BaseSerializer.SerializeString(message.Id) + ",");
            }
            if (message.MinimumVersion != null)
            {
                json.Append(BaseSerializer.SerializeString("minimumVersion") + ":" + BaseSerializer.SerializeString(message.MinimumVersion) + ",");
            }
            if (message.Subscription != null)
            {
                json.Append(BaseSerializer.SerializeString("subscription") + ":" + BaseSerializer.SerializeStringArray(message.Subscription) + ",");
            }
            // The bool is written from .Value, so only true or false can appear here, never null.
            if (message.Successful.HasValue)
            {
                json.Append(BaseSerializer.SerializeString("successful") + ":" + BaseSerializer.SerializeBoolean(message.Successful.Value) + ",");
            }
            if (message.SupportedConnectionTypes != null)
            {
                json.Append(BaseSerializer.SerializeString("supportedConnectionTypes") + ":" + SerializeConnectionTypeArray(message.SupportedConnectionTypes) + ",");
            }
            if (message.Timestamp != null)
            {
                json.Append(BaseSerializer.SerializeString("timestamp") + ":" + BaseSerializer.SerializeString(message.Timestamp) + ",");
            }
            if (message.Version != null)
            {
                json.Append(BaseSerializer.SerializeString("version") + ":" + BaseSerializer.SerializeString(message.Version) + ",");
            }
            if (message.Ext != null)
            {
                json.Append(BaseSerializer.SerializeString("ext") + ":" + BaseSerializer.SerializeRaw(message.Ext) + ",");
            }
            if (message.Data != null)
            {
                json.Append(BaseSerializer.SerializeString("data") + ":" + BaseSerializer.SerializeRaw(message.Data) + ",");
            }
        }
        public static BayeuxMessage DeserializeMessage(string messageJson) {
            return BaseSerializer.DeserializeObjectJson<BayeuxMessage>(messageJson, DeserializeMessageProperty);
        }
        /// <summary>
        /// The name is decoded once into nameTmp and compared with each known property in turn. A
        /// name that matches none of them leaves the message unchanged.
        /// </summary>
        internal static void DeserializeMessageProperty(BayeuxMessage message, string name, string value) {
            string nameTmp = BaseSerializer.DeserializeString(name);
            if (nameTmp == "advice")
            {
                message.Advice = DeserializeAdvice(value);
            }
            else
            {
                if (nameTmp == "binding")
                {
                    message.Binding = DeserializeRecordArray(value);
                }
                else
                {
                    if (nameTmp == "channel")
                    {
                        message.Channel = BaseSerializer.DeserializeString(value);
                    }
                    else
                    {
                        if (nameTmp == "clientId")
                        {
                            message.ClientId = BaseSerializer.DeserializeString(value);
                        }
                        else
                        {
                            if (nameTmp == "connectionType")
                            {
                                message.ConnectionType = DeserializeConnectionType(value);
                            }
                            else
                            {
                                if (nameTmp == "data")
                                {
                                    message.Data = BaseSerializer.DeserializeRaw(value);
                                }
                                else
                                {
                                    if (nameTmp == "error")
                                    {
                                        message.Error = BaseSerializer.DeserializeString(value);
                                    }
                                    else
                                    {
                                        if (nameTmp == "ext")
                                        {
                                            message.Ext = BaseSerializer.DeserializeRaw(value);
                                        }
                                        else
                                        {
                                            if (nameTmp == "id")
                                            {
                                                message.Id = BaseSerializer.DeserializeString(value);
                                            }
                                            else
                                            {
                                                if (nameTmp == "minimumVersion")
                                                {
                                                    message.MinimumVersion = BaseSerializer.DeserializeString(value);
                                                }
                                                else
                                                {
                                                    if (nameTmp == "subscription")
                                                    {
                                                        // Subscription accepts either a JSON array or a
                                                        // single string. Text starting with [ is read as a
                                                        // string array. Anything else is decoded as one
                                                        // string and wrapped in a one-element array.
                                                        if (value.StartsWith("["))
                                                        {
                                                            message.Subscription = BaseSerializer.DeserializeStringArray(value);
                                                        }
                                                        else
                                                        {
                                                            string subscription = BaseSerializer.DeserializeString(value);
                                                            // A null or empty single subscription leaves
                                                            // Subscription as it was, instead of storing an
                                                            // array that holds an empty string.
                                                            if (!string.IsNullOrEmpty(subscription))
                                                            {
                                                                message.Subscription = new string[] { subscription };
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (nameTmp == "successful")
                                                        {
                                                            message.Successful = BaseSerializer.DeserializeBoolean(value);
                                                        }
                                                        else
                                                        {
                                                            if (nameTmp == "supportedConnectionTypes")
                                                            {
                                                                message.SupportedConnectionTypes = DeserializeConnectionTypeArray(value);
                                                            }
                                                            else
                                                            {
                                                                if (nameTmp == "timestamp")
                                                                {
                                                                    message.Timestamp = BaseSerializer.DeserializeString(value);
                                                                }
                                                                else
                                                                {
                                                                    if (nameTmp == "version")
                                                                    {
                                                                        message.Version = BaseSerializer.DeserializeString(value);
                                                                    }
                                                                } } } } } } } } } } } } } }
        }
        public static string SerializeMessageArray(BayeuxMessage[] messages) {
            return BaseSerializer.SerializeObjectArrayJson<BayeuxMessage>(messages, SerializeMessageObjects);
        }
        /// <summary>
        /// BaseSerializer calls this with the StringBuilder for the array body. Each message
        /// becomes one complete object followed by a comma.
        /// </summary>
        internal static void SerializeMessageObjects(BayeuxMessage[] messages, StringBuilder json) {
            foreach (BayeuxMessage message in messages)
            {
                json.Append(SerializeMessage(message) + ",");
            }
        }
        /// <summary>
        /// A null list from BaseSerializer comes back as null, the same rule as in
        /// DeserializeRecordArray.
        /// </summary>
        public static BayeuxMessage[] DeserializeMessageArray(string messagesJson) {
            List<BayeuxMessage> messages = BaseSerializer.DeserializeObjectArrayJson<BayeuxMessage>(messagesJson, DeserializeMessageObject);
            if (messages != null)
            {
                return messages.ToArray();
            }

            return null;
        }
        internal static void DeserializeMessageObject(List<BayeuxMessage> messages, string json) {
            messages.Add(DeserializeMessage(json));
        }
        /// <summary>
        /// The four known enum values map to four strings. Any other value passes null to
        /// SerializeString.
        /// </summary>
        public static string SerializeConnectionType(BayeuxConnectionType connectionType) {
            string value = null;
            if (connectionType == BayeuxConnectionType.CallbackPolling)
            {
                value = "callback-polling";
            }
            else
            {
                if (connectionType == BayeuxConnectionType.LongPolling)
                {
                    value = "long-polling";
                }
                else
                {
                    if (connectionType == BayeuxConnectionType.IFrame)
                    {
                        value = "iframe";
                    }
                    else
                    {
                        if (connectionType == BayeuxConnectionType.Flash)
                        {
                            value = "flash";
                        }
                    }
                }
            }
            return BaseSerializer.SerializeString(value);
        }
        /// <summary>
        /// The decoded text is compared with each known string in turn. The same strings serve as
        /// advice keys in DeserializeAdviceProperty.
        /// </summary>
        public static BayeuxConnectionType DeserializeConnectionType(string connectionTypeJson) {
            if (BaseSerializer.DeserializeString(connectionTypeJson) == "long-polling")
            {
                return BayeuxConnectionType.LongPolling;
            }
            else
            {
                if (BaseSerializer.DeserializeString(connectionTypeJson) == "callback-polling")
                {
                    return BayeuxConnectionType.CallbackPolling;
                }
                else
                {
                    if (BaseSerializer.DeserializeString(connectionTypeJson) == "iframe")
                    {
                        return BayeuxConnectionType.IFrame;
                    }
                    else
                    {
                        if (BaseSerializer.DeserializeString(connectionTypeJson) == "flash")
                        {
                            return BayeuxConnectionType.Flash;
                        }
                    }
                }
            }

            // There is no default: an unrecognised connection type throws, so one bad entry fails
            // the whole DeserializeConnectionTypeArray call.
            throw new ArgumentException("Unknown connection type.");
        }
        /// <summary>
        /// The array is built by hand. Each element is serialized on its own and the results are
        /// joined with commas inside brackets. An empty input array yields "[]".
        /// </summary>
        public static string SerializeConnectionTypeArray(BayeuxConnectionType[] connectionTypes) {
            List<string> connectionTypesJson = new List<string>(connectionTypes.Length);
            foreach (BayeuxConnectionType connectionType in connectionTypes)
            {
                connectionTypesJson.Add(SerializeConnectionType(connectionType));
            }

            return "[" + string.Join(",", connectionTypesJson.ToArray()) + "]";
        }
        /// <summary>
        /// This parser does not use BaseSerializer. Null, an empty string or the literal null all
        /// give null, as does any text shorter than two characters.
        /// </summary>
        public static BayeuxConnectionType[] DeserializeConnectionTypeArray(string connectionTypesJson) {
            if (string.IsNullOrEmpty(connectionTypesJson) || (connectionTypesJson == "null"))
            {
                return null;
            }
            if (connectionTypesJson.Length < 2)
            {
                return null;
            }
            List<BayeuxConnectionType> connectionTypes = new List<BayeuxConnectionType>();
            // Only text wrapped in brackets and longer than two characters is parsed. "[]" itself,
            // and any unbracketed text of two or more characters, returns an empty array.
            if (connectionTypesJson[0] == '[' && connectionTypesJson[connectionTypesJson.Length - 1] == ']' && 2 < connectionTypesJson.Length)
            {
                // Example: ["long-polling","flash"] loses its brackets and splits on the comma
                // into two pieces, yielding LongPolling then Flash. Splitting on every comma works
                // only because none of the four known strings contains a comma.
                connectionTypesJson = connectionTypesJson.Substring(1, connectionTypesJson.Length - 2);
                string[] connectionTypesArray = connectionTypesJson.Split(',');
                foreach (string connectionTypeJson in connectionTypesArray)
                {
                    connectionTypes.Add(DeserializeConnectionType(connectionTypeJson));
                }

            }
            return connectionTypes.ToArray();
        }
        public static string SerializePublication(BayeuxPublication publication) {
            return BaseSerializer.SerializeObjectJson<BayeuxPublication>(publication, SerializePublicationProperties);
        }
        /// <summary>
        /// As with messages, each field appears only when it is set, and ext and data are inserted
        /// as raw JSON.
        /// </summary>
        internal static void SerializePublicationProperties(BayeuxPublication publication, StringBuilder json) {
            if (publication.Channel != null)
            {
                json.Append(BaseSerializer.SerializeString("channel") + ":" + BaseSerializer.SerializeString(publication.Channel) + ",");
            }
            if (publication.Error != null)
            {
                json.Append(BaseSerializer.SerializeString("error") + ":" + BaseSerializer.SerializeString(publication.Error) + ",");
            }
            if (publication.Successful.HasValue)
            {
                json.Append(BaseSerializer.SerializeString("successful") + ":" + BaseSerializer.SerializeBoolean(publication.Successful.Value) + ",");
            }
            if (publication.Timestamp != null)
            {
                json.Append(BaseSerializer.SerializeString("timestamp") + ":" + BaseSerializer.SerializeString(publication.Timestamp) + ",");
            }
            if (publication.Ext != null)
            {
                json.Append(BaseSerializer.SerializeString("ext") + ":" + BaseSerializer.SerializeRaw(publication.Ext) + ",");
            }
            if (publication.Data != null)
            {
                json.Append(BaseSerializer.SerializeString("data") + ":" + BaseSerializer.SerializeRaw(publication.Data) + ",");
            }
        }
        public static BayeuxPublication DeserializePublication(string publicationJson) {
            return BaseSerializer.DeserializeObjectJson<BayeuxPublication>(publicationJson, DeserializePublicationProperty);
        }
        /// <summary>
        /// Each comparison decodes the name again, and names that match nothing are ignored.
        /// </summary>
        internal static void DeserializePublicationProperty(BayeuxPublication publication, string name, string value) {
            if (BaseSerializer.DeserializeString(name) == "channel")
            {
                publication.Channel = BaseSerializer.DeserializeString(value);
            }
            else
            {
                if (BaseSerializer.DeserializeString(name) == "data")
                {
                    publication.Data = BaseSerializer.DeserializeRaw(value);
                }
                else
                {
                    if (BaseSerializer.DeserializeString(name) == "ext")
                    {
                        publication.Ext = BaseSerializer.DeserializeRaw(value);
                    }
                    else
                    {
                        if (BaseSerializer.DeserializeString(name) == "successful")
                        {
                            publication.Successful = BaseSerializer.DeserializeBoolean(value);
                        }
                        else
                        {
                            if (BaseSerializer.DeserializeString(name) == "error")
                            {
                                publication.Error = BaseSerializer.DeserializeString(value);
                            }
                            else
                            {
                                if (BaseSerializer.DeserializeString(name) == "timestamp")
                                {
                                    publication.Timestamp = BaseSerializer.DeserializeString(value);
                                }
                            } } } } }
        }
        public static string SerializePublicationArray(BayeuxPublication[] publications) {
            return BaseSerializer.SerializeObjectArrayJson<BayeuxPublication>(publications, SerializePublicationObjects);
        }
        /// <summary>
        /// BaseSerializer calls this with the StringBuilder for the array body. Each publication
        /// becomes one complete object followed by a comma.
        /// </summary>
        internal static void SerializePublicationObjects(BayeuxPublication[] publications, StringBuilder json) {
            foreach (BayeuxPublication publication in publications)
            {
                json.Append(SerializePublication(publication) + ",");
            }
        }
        /// <summary>
        /// A null list from BaseSerializer comes back as null rather than as an empty array.
        /// </summary>
        public static BayeuxPublication[] DeserializePublicationArray(string publicationsJson) {
            List<BayeuxPublication> publications = BaseSerializer.DeserializeObjectArrayJson<BayeuxPublication>(publicationsJson, DeserializePublicationObject);
            if (publications != null)
            {
                return publications.ToArray();
            }

            return null;
        }
        internal static void DeserializePublicationObject(List<BayeuxPublication> publications, string json) {
            publications.Add(DeserializePublication(json));
        }
    }
}
