/*
 * Exercises the WebSync Client and Publisher against a server that StandIn starts for each test.
 * The tests cover connecting and re-handshaking, subscription and handler routing, bound records,
 * disconnecting, batching, failure callbacks and publishing. Most client calls are asynchronous,
 * so each test sets flags or queues from callbacks and waits on them with StandIn.WaitFor inside
 * an Assert. Tests that add handlers to the static events of Client or Publisher remove them in a
 * finally. The assembly turns off parallel test runs, so those shared events do not mix between
 * tests.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using VALMEBEX.WebSync.Core;
using Xunit;
using Record = VALMEBEX.WebSync.Core.Record;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LobbyCentral.Tests
{
    public class ClientTests
    {
        /// <summary>
        /// Builds a client on the server's request URL and returns it only after the connect
        /// completes. Any OnComplete the caller set on connectArgs is replaced by the helper's own,
        /// so tests put their checks in OnSuccess, OnFailure or OnStreamFailure.
        /// </summary>
        private static Client Connected(StandIn standIn, ConnectArgs connectArgs = null)
        {
            Client client = new Client(standIn.RequestUrl);
            bool connected = false;
            connectArgs = connectArgs ?? new ConnectArgs();
            connectArgs.OnComplete = e => connected = true;
            client.Connect(connectArgs);
            Assert.True(StandIn.WaitFor(() => connected));
            return client;
        }

        /// <summary>
        /// Asks for a synchronous disconnect, so the client is ended before the test leaves its
        /// using block and the server goes away.
        /// </summary>
        private static void Disconnect(Client client)
        {
            client.Disconnect(new DisconnectArgs { Synchronous = true });
        }

        [Fact]
        public void ConnectHandshakesRaisesEventsAndRehandshakesWhenTheServerForgetsTheClient()
        {
            using (StandIn standIn = new StandIn())
            {
                List<string> events = new List<string>();
                DoubleCallback<Client, BeforeConnectArgs> before = (c, e) => events.Add("before");
                DoubleCallback<Client, AfterConnectArgs> after = (c, e) => events.Add("after");
                // These events are static and shared by every Client; the finally below removes
                // the handlers so later tests' connects are not added to this list.
                Client.OnBeforeConnect += before;
                Client.OnAfterConnect += after;
                ConcurrentQueue<string> received = new ConcurrentQueue<string>();
                bool streamFailed = false;
                try
                {
                    Client client = Connected(standIn, new ConnectArgs
                    {
                        StayConnected = true,
                        OnSuccess = e => events.Add("success:" + e.ClientId),
                        OnStreamFailure = e => streamFailed = e.WillReconnect
                    });
                    string firstId = client.ClientId;
                    // Take(3) checks only the order of the first events: before and after from the
                    // static events, then OnSuccess with the new client id. Entries added by the
                    // later re-handshake are ignored.
                    Assert.Equal(new[] { "before", "after", "success:" + firstId }, events.Take(3));

                    bool subscribed = false, bound = false;
                    client.Subscribe(new SubscribeArgs { Channel = "/room", OnSuccess = e => subscribed = true, OnReceive = e => received.Enqueue(e.DataJson) });
                    // bound is set from IsRebind, so the wait at the end, after the re-handshake,
                    // is for a success that reports a rebind.
                    client.Bind(new BindArgs { Record = new Record("name", "\"ann\""), OnSuccess = e => bound = e.IsRebind });
                    Assert.True(StandIn.WaitFor(() => subscribed && client.GetBoundRecord("name") != null));

                    // the server drops the client: the next poll fails, and the client handshakes, resubscribes and rebinds
                    standIn.Server.WebSync.Handle("[{\"channel\":\"/meta/disconnect\",\"clientId\":\"" + firstId + "\",\"id\":\"x\"}]");
                    // A new, different ClientId and /room back among the subscribed channels show
                    // that the client handshook again and resubscribed without the test asking.
                    Assert.True(StandIn.WaitFor(() => client.ClientId != null && client.ClientId != firstId && client.GetSubscribedChannels().Contains("/room")));
                    // The stream failure was reported with WillReconnect set, as StayConnected was
                    // asked for.
                    Assert.True(streamFailed);
                    Assert.True(StandIn.WaitFor(() =>
                    {
                        // Publishes again on every check, since a publication sent before the
                        // resubscription reaches the server is not delivered; the loop ends once
                        // any copy arrives.
                        new Publisher(standIn.RequestUrl).Publish("/room", "{\"n\":1}");
                        return received.Count > 0;
                    }));
                    Assert.True(StandIn.WaitFor(() => bound));
                    Disconnect(client);
                }
                finally
                {
                    Client.OnBeforeConnect -= before;
                    Client.OnAfterConnect -= after;
                }
            }
        }

        [Fact]
        public void ConnectToADeadPortRaisesOnFailure()
        {
            string url;
            using (StandIn standIn = new StandIn())
            {
                // Keeps the URL but disposes the server, so the later connect finds nothing
                // listening on that port and must end in OnFailure carrying an exception.
                url = standIn.RequestUrl;
            }
            ConnectFailureArgs failure = null;
            new Client(url).Connect(new ConnectArgs { OnFailure = e => failure = e });
            Assert.True(StandIn.WaitFor(() => failure != null));
            Assert.NotNull(failure.Exception);
        }

        [Fact]
        public void SubscribeReceivesThroughHandlersAndUnsubscribeStopsDelivery()
        {
            using (StandIn standIn = new StandIn())
            {
                ConcurrentQueue<string> unhandled = new ConcurrentQueue<string>();
                // OnUnhandledReceive gets messages on a subscribed channel that has neither a
                // subscription OnReceive nor a channel handler, as /c has below.
                Client client = Connected(standIn, new ConnectArgs { OnUnhandledReceive = e => unhandled.Enqueue(e.Channel + e.DataJson) });
                ConcurrentQueue<string> received = new ConcurrentQueue<string>();
                string[] subscribedChannels = null;
                // One subscription to two channels: OnSuccess reports both, and OnReceive serves
                // messages on either.
                client.Subscribe(new SubscribeArgs { Channels = new[] { "/a", "/b" }, OnSuccess = e => subscribedChannels = e.Channels, OnReceive = e => received.Enqueue(e.Channel + e.DataJson) });
                client.Subscribe(new SubscribeArgs { Channel = "/c" });
                Assert.True(StandIn.WaitFor(() => client.GetSubscribedChannels().Count == 3));
                Assert.Equal(new[] { "/a", "/b" }, subscribedChannels);

                ConcurrentQueue<string> handled = new ConcurrentQueue<string>();
                // A handler set for /b takes /b's messages in place of the subscription's
                // OnReceive. Of the three publications below, /a reaches received, /b reaches only
                // handled, and /c, subscribed with no OnReceive, reaches unhandled.
                client.SetHandler("/b", e => handled.Enqueue(e.DataJson));
                Assert.NotNull(client.GetHandler("/b"));
                Publisher publisher = new Publisher(standIn.RequestUrl);
                publisher.Publish("/a", "1");
                publisher.Publish("/b", "2");
                publisher.Publish("/c", "3");
                Assert.True(StandIn.WaitFor(() => received.Count == 1 && handled.Count == 1 && unhandled.Count == 1));
                Assert.Equal("/a1", received.Single());
                Assert.Equal("2", handled.Single());
                Assert.Equal("/c3", unhandled.Single());

                // With the handler removed and /a unsubscribed, /b falls back to the
                // subscription's OnReceive and /a gets nothing. So received grows from "/a1" to
                // "/a1", "/b5", and "4" never arrives.
                Assert.True(client.UnsetHandler("/b"));
                bool unsubscribed = false;
                client.Unsubscribe(new UnsubscribeArgs { Channel = "/a", OnSuccess = e => unsubscribed = true });
                Assert.True(StandIn.WaitFor(() => unsubscribed));
                // /b stays subscribed, though it was subscribed together with /a in one call.
                Assert.Equal(new[] { "/b", "/c" }, client.GetSubscribedChannels().OrderBy(c => c));
                publisher.Publish("/a", "4");
                publisher.Publish("/b", "5");
                Assert.True(StandIn.WaitFor(() => received.Count == 2));
                Assert.Equal(new[] { "/a1", "/b5" }, received);
                Disconnect(client);
            }
        }

        [Fact]
        public void PublishReachesSubscribersWithThePublishersBoundRecords()
        {
            using (StandIn standIn = new StandIn())
            {
                Client subscriber = Connected(standIn);
                ReceiveArgs delivery = null;
                bool subscribed = false;
                subscriber.Subscribe(new SubscribeArgs { Channel = "/news", OnSuccess = e => subscribed = true, OnReceive = e => delivery = e });
                Client publisher = Connected(standIn);
                bool bound = false, published = false;
                // The pin record, made with true as its third argument, is bound for the
                // publisher, which reads back "42", but it is not passed to subscribers, while
                // name is.
                publisher.Bind(new BindArgs { Records = new[] { new Record("name", "\"ann\""), new Record("pin", "42", true) }, OnSuccess = e => bound = true });
                Assert.True(StandIn.WaitFor(() => subscribed && bound));
                Assert.Equal(2, publisher.GetBoundRecords().Count);
                Assert.Equal("42", publisher.GetBoundRecord("pin").ValueJson);

                publisher.Publish(new PublishArgs { Channel = "/news", DataJson = "{\"headline\":\"hi\"}", OnSuccess = e => published = true });
                Assert.True(StandIn.WaitFor(() => published && delivery != null));
                Assert.Equal("{\"headline\":\"hi\"}", delivery.DataJson);
                // PublishingClient carries the publisher's id and its shared bound records: name's
                // value arrives, and pin's is null.
                Assert.Equal(publisher.ClientId, delivery.PublishingClient.Id);
                Assert.Equal("\"ann\"", delivery.PublishingClient.GetBoundValueJson("name"));
                Assert.Null(delivery.PublishingClient.GetBoundValueJson("pin"));

                bool unbound = false;
                // A Record with only a key is enough to unbind; name stays bound.
                publisher.Unbind(new UnbindArgs { Record = new Record("pin"), OnSuccess = e => unbound = true });
                Assert.True(StandIn.WaitFor(() => unbound));
                Assert.Null(publisher.GetBoundRecord("pin"));
                Assert.Equal("\"ann\"", publisher.GetBoundValueJson("name"));
                Disconnect(publisher);
                Disconnect(subscriber);
            }
        }

        [Fact]
        public void DisconnectEndsTheClientAtTheServer()
        {
            using (StandIn standIn = new StandIn())
            {
                Client client = Connected(standIn);
                bool disconnected = false;
                // the disconnect's reply is read after the server has answered the pending poll
                DoubleCallback<Client, AfterDisconnectArgs> slow = (c, e) => Thread.Sleep(500);
                // The handler runs after every client's disconnect until the finally removes it.
                Client.OnAfterDisconnect += slow;
                try
                {
                    client.Disconnect(new DisconnectArgs { OnSuccess = e => disconnected = true });
                    Assert.True(StandIn.WaitFor(() => disconnected));
                }
                finally
                {
                    Client.OnAfterDisconnect -= slow;
                }
                // Assert.False on WaitFor means the state must stay Disconnected for the whole
                // 1000 wait, so the client does not reconnect on its own after a requested
                // disconnect.
                Assert.False(StandIn.WaitFor(() => client.State != ClientState.Disconnected, 1000));
                // The server itself rejects the old id, which shows the disconnect reached the
                // server and was not only local.
                Assert.Contains("Unknown client", standIn.Server.WebSync.Handle("[{\"channel\":\"/meta/subscribe\",\"clientId\":\"" + client.ClientId + "\",\"id\":\"1\",\"subscription\":\"/x\"}]"));
            }
        }

        [Fact]
        public void BatchSendsQueuedCallsInOneRequest()
        {
            using (StandIn standIn = new StandIn())
            {
                Client client = Connected(standIn);
                // requests made on this thread: the stream polls on others
                Thread thread = Thread.CurrentThread;
                List<string> bodies = new List<string>();
                // Adds one entry, the request URI's query, for each request created on the test
                // thread.
                client.OnRequestCreated = e => { if (Thread.CurrentThread == thread) { bodies.Add(e.Request.RequestUri.Query); } };
                int done = 0;
                client.StartBatch();
                client.Subscribe(new SubscribeArgs { Channel = "/one", OnComplete = e => done++ });
                client.Bind(new BindArgs { Record = new Record("k", "1"), OnComplete = e => done++ });
                client.Publish(new PublishArgs { Channel = "/one", DataJson = "1", OnComplete = e => done++ });
                // Nothing is sent while the batch is open: three calls are queued, and no request
                // exists yet.
                Assert.Empty(bodies);
                client.EndBatch();
                Assert.True(StandIn.WaitFor(() => done == 3));
                // EndBatch sent the three queued calls in one request, and each call's OnComplete
                // ran.
                Assert.Single(bodies);
                Disconnect(client);
            }
        }

        [Fact]
        public void FailedMetaRepliesRaiseTheMatchingOnFailure()
        {
            using (StandIn standIn = new StandIn())
            {
                Client client = Connected(standIn);
                SubscribeFailureArgs subscribeFailure = null;
                BindFailureArgs bindFailure = null;
                PublishFailureArgs publishFailure = null;
                client.StartBatch();
                // The batch holds these three calls until EndBatch, which runs after the server
                // has dropped the client.
                client.Subscribe(new SubscribeArgs { Channel = "/x", OnFailure = e => subscribeFailure = e });
                client.Bind(new BindArgs { Record = new Record("k", "1"), OnFailure = e => bindFailure = e });
                client.Publish(new PublishArgs { Channel = "/x", DataJson = "1", OnFailure = e => publishFailure = e });
                // the server forgets the client, and the calls go before its long-poll can re-handshake
                standIn.Server.WebSync.Handle("[{\"channel\":\"/meta/disconnect\",\"clientId\":\"" + client.ClientId + "\",\"id\":\"x\"}]");
                client.EndBatch();
                Assert.True(StandIn.WaitFor(() => subscribeFailure != null && bindFailure != null && publishFailure != null));
                // Each call's own OnFailure fires. The subscribe failure carries the server's
                // error text, and the failed channel is not recorded as subscribed.
                Assert.Equal("Unknown client.", subscribeFailure.Exception.Message);
                Assert.Empty(client.GetSubscribedChannels());
                Disconnect(client);
            }
        }

        [Fact]
        public void PublisherPublishesSynchronouslyAndAsynchronouslyWithEvents()
        {
            using (StandIn standIn = new StandIn())
            {
                Client client = Connected(standIn);
                ConcurrentQueue<string> received = new ConcurrentQueue<string>();
                bool subscribed = false;
                client.Subscribe(new SubscribeArgs { Channel = "/feed", OnSuccess = e => subscribed = true, OnReceive = e => received.Enqueue(e.DataJson) });
                Assert.True(StandIn.WaitFor(() => subscribed));

                List<string> events = new List<string>();
                DoubleCallback<Publisher, BeforePublicationArgs> before = (p, e) => events.Add("before");
                DoubleCallback<Publisher, AfterPublicationArgs> after = (p, e) => events.Add("after");
                Publisher.OnBeforePublication += before;
                Publisher.OnAfterPublication += after;
                try
                {
                    Publisher publisher = new Publisher(standIn.RequestUrl);
                    // The single-publication overload returns a Publication whose Successful flag
                    // is checked at once, with no wait.
                    Publication one = publisher.Publish("/feed", "1");
                    Assert.True(one.Successful);
                    // The array overload returns one result for each publication, in the order
                    // given.
                    Publication[] many = publisher.Publish(new[] { new Publication { Channel = "/feed", DataJson = "2" }, new Publication { Channel = "/feed", DataJson = "3" } });
                    Assert.Equal(new[] { "2", "3" }, many.Select(p => p.DataJson));
                    // QuickPublish is static and makes its own publisher from PublisherArgs.
                    Assert.True(Publisher.QuickPublish("/feed", "4", new PublisherArgs(standIn.RequestUrl)).Successful);
                    PublicationCompleteArgs complete = null;
                    // This overload takes callbacks, so the test waits on OnComplete and on all
                    // five deliveries.
                    publisher.Publish(new PublicationArgs { Publication = new Publication { Channel = "/feed", DataJson = "5" }, OnComplete = e => complete = e });
                    Assert.True(StandIn.WaitFor(() => complete != null && received.Count == 5));
                    // The subscriber gets 1 to 5 in order, from synchronous and asynchronous calls
                    // alike.
                    Assert.Equal(new[] { "1", "2", "3", "4", "5" }, received);
                    // Take(2) checks that the static before and after events ran in that order
                    // around the first publication.
                    Assert.Equal(new[] { "before", "after" }, events.Take(2));

                    PublicationExceptionArgs exception = null;
                    // The test server answers paths it does not serve, such as /missing.ashx, with
                    // status 404, and the publication then ends in OnException.
                    new Publisher(standIn.Url + "/missing.ashx").Publish(new PublicationArgs { Publication = new Publication { Channel = "/feed", DataJson = "6" }, OnException = e => exception = e });
                    Assert.True(StandIn.WaitFor(() => exception != null));
                }
                finally
                {
                    Publisher.OnBeforePublication -= before;
                    Publisher.OnAfterPublication -= after;
                }
                Disconnect(client);
            }
        }
    }
}
