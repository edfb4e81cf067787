// STAND-IN: replaces the WebSync server's request.ashx, which cannot be had here. It speaks the
// Bayeux messages that VALMEBEX.WebSync.Core's Client and Publisher send (handshake, long-poll
// connect, subscribe, unsubscribe, bind, unbind, disconnect, publish) and delivers each
// publication to every client subscribed to its channel. Clients are kept in memory only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Web.Script.Serialization;

namespace LobbyCentral.StandIn
{
    public class WebSyncStandIn
    {
        private class SyncClient
        {
            public HashSet<string> Channels = new HashSet<string>();
            public Dictionary<string, Dictionary<string, object>> Records = new Dictionary<string, Dictionary<string, object>>();
            public List<object> Pending = new List<object>();
        }

        private readonly Dictionary<string, SyncClient> clients = new Dictionary<string, SyncClient>();
        private readonly object sync = new object();
        private readonly JavaScriptSerializer json = new JavaScriptSerializer();

        // how long a /meta/connect is held when nothing arrives for its client
        public int PollTimeout { get; set; }

        public WebSyncStandIn()
        {
            PollTimeout = 10000;
        }

        // answers one POST body: a JSON array of Bayeux messages
        public string Handle(string body)
        {
            List<object> replies = new List<object>();
            foreach (Dictionary<string, object> message in json.Deserialize<ArrayList>(body))
            {
                string channel = message["channel"] as string;
                string clientId = message.ContainsKey("clientId") ? message["clientId"] as string : null;
                SyncClient client = null;

                if (channel == "/meta/handshake")
                {
                    clientId = Guid.NewGuid().ToString("N");
                    lock (sync)
                    {
                        clients[clientId] = new SyncClient();
                    }
                    Dictionary<string, object> reply = Reply(message, clientId, true);
                    reply["version"] = "1.0";
                    reply["supportedConnectionTypes"] = new[] { "long-polling" };
                    reply["advice"] = new Dictionary<string, object> { { "reconnect", "retry" }, { "interval", 0 } };
                    replies.Add(reply);
                    continue;
                }

                lock (sync)
                {
                    if (clientId != null)
                    {
                        clients.TryGetValue(clientId, out client);
                    }
                }
                if (client == null && (clientId != null || channel.StartsWith("/meta/")))
                {
                    Dictionary<string, object> failure = Reply(message, clientId, false);
                    failure["error"] = "Unknown client.";
                    failure["advice"] = new Dictionary<string, object> { { "reconnect", "handshake" } };
                    replies.Add(failure);
                    continue;
                }

                switch (channel)
                {
                    case "/meta/connect":
                        List<object> delivered = Poll(client);
                        // When deliveries are waiting they are sent in place of the /meta/connect
                        // reply, while a Bayeux server answers every /meta/connect with its own
                        // reply next to any messages it delivers.
                        if (delivered.Count > 0)
                        {
                            replies.AddRange(delivered);
                        }
                        else
                        {
                            replies.Add(Reply(message, clientId, true));
                        }
                        break;
                    case "/meta/subscribe":
                    case "/meta/unsubscribe":
                        lock (sync)
                        {
                            foreach (string subscription in Subscriptions(message))
                            {
                                if (channel == "/meta/subscribe")
                                {
                                    client.Channels.Add(subscription);
                                }
                                else
                                {
                                    client.Channels.Remove(subscription);
                                }
                            }
                        }
                        replies.Add(Reply(message, clientId, true, "subscription"));
                        break;
                    case "/meta/bind":
                    case "/meta/unbind":
                        lock (sync)
                        {
                            foreach (Dictionary<string, object> record in (ArrayList)message["binding"])
                            {
                                string key = (string)record["key"];
                                if (channel == "/meta/bind")
                                {
                                    client.Records[key] = record;
                                }
                                else
                                {
                                    client.Records.Remove(key);
                                }
                            }
                        }
                        replies.Add(Reply(message, clientId, true, "binding"));
                        break;
                    case "/meta/disconnect":
                        lock (sync)
                        {
                            clients.Remove(clientId);
                            Monitor.PulseAll(sync);
                        }
                        replies.Add(Reply(message, clientId, true));
                        break;
                    default:
                        object data = message.ContainsKey("data") ? message["data"] : null;
                        Publish(channel, data, clientId == null ? null : PublishingClient(clientId, client));
                        Dictionary<string, object> published = Reply(message, clientId, true);
                        if (clientId == null)
                        {
                            // a Publisher reads back the publication
                            published["data"] = data;
                            published["timestamp"] = Timestamp();
                        }
                        replies.Add(published);
                        break;
                }
            }
            return json.Serialize(replies);
        }

        // publishes data on a channel, as the LobbyCentral server does
        public void Publish(string channel, object data, Dictionary<string, object> publishingClient)
        {
            Dictionary<string, object> delivery = new Dictionary<string, object>
            {
                { "channel", channel }, { "data", data }, { "timestamp", Timestamp() }
            };
            if (publishingClient != null)
            {
                delivery["ext"] = new Dictionary<string, object> { { "fm.publishingClient", publishingClient } };
            }
            lock (sync)
            {
                foreach (SyncClient client in clients.Values)
                {
                    if (client.Channels.Contains(channel))
                    {
                        client.Pending.Add(delivery);
                    }
                }
                Monitor.PulseAll(sync);
            }
        }

        private List<object> Poll(SyncClient client)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(PollTimeout);
            lock (sync)
            {
                while (client.Pending.Count == 0 && clients.ContainsValue(client) && DateTime.UtcNow < end)
                {
                    Monitor.Wait(sync, end - DateTime.UtcNow);
                }
                List<object> delivered = client.Pending;
                client.Pending = new List<object>();
                return delivered;
            }
        }

        private Dictionary<string, object> PublishingClient(string clientId, SyncClient client)
        {
            Dictionary<string, object> records = new Dictionary<string, object>();
            lock (sync)
            {
                foreach (KeyValuePair<string, Dictionary<string, object>> record in client.Records)
                {
                    if (!(record.Value.ContainsKey("private") && true.Equals(record.Value["private"])))
                    {
                        records[record.Key] = new Dictionary<string, object> { { "key", record.Key }, { "value", record.Value["value"] } };
                    }
                }
            }
            return new Dictionary<string, object> { { "id", clientId }, { "boundRecords", records } };
        }

        private static IEnumerable<string> Subscriptions(Dictionary<string, object> message)
        {
            object subscription = message["subscription"];
            return subscription is string ? new[] { (string)subscription } : ((ArrayList)subscription).ToArray(typeof(string)) as string[];
        }

        private static Dictionary<string, object> Reply(Dictionary<string, object> message, string clientId, bool successful, string echo = null)
        {
            Dictionary<string, object> reply = new Dictionary<string, object> { { "channel", message["channel"] } };
            if (message.ContainsKey("id"))
            {
                reply["id"] = message["id"];
            }
            if (clientId != null)
            {
                reply["clientId"] = clientId;
            }
            reply["successful"] = successful;
            if (echo != null)
            {
                reply[echo] = message[echo];
            }
            return reply;
        }

        private static string Timestamp()
        {
            return DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.ff", CultureInfo.InvariantCulture);
        }
    }
}
