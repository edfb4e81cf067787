// Connects a Client to a WebSync server, subscribes, binds a record, publishes through the Client
// and through a Publisher, prints what comes back, and disconnects.
// Usage: mono WebSyncExample.exe [request URL, default http://127.0.0.1:8088/request.ashx]
using System;
using System.Threading;
using VALMEBEX.WebSync.Core;

namespace WebSyncExample
{
    static class Program
    {
        static void Main(string[] args)
        {
            // Only the first argument is read, and it replaces the default request URL; any
            // further arguments are ignored.
            string requestUrl = args.Length > 0 ? args[0] : "http://127.0.0.1:8088/request.ashx";
            // Counts the two publications expected on /example, one sent through the Client and
            // one through the Publisher; each OnReceive call lowers the count by one.
            CountdownEvent received = new CountdownEvent(2);

            Client client = new Client(requestUrl);
            client.Connect(new ConnectArgs
            {
                OnSuccess = e => Console.WriteLine("connected as {0}", e.ClientId),
                OnFailure = e => Console.WriteLine("connect failed: {0}", e.Exception.Message)
            });
            client.Bind(new BindArgs
            {
                Record = new Record("name", "\"example\""),
                OnSuccess = e => Console.WriteLine("bound {0}", e.Records[0].Key)
            });
            client.Subscribe(new SubscribeArgs
            {
                Channel = "/example",
                OnSuccess = e =>
                {
                    Console.WriteLine("subscribed to {0}", e.Channels[0]);
                    // Both publishes start only from the subscription's OnSuccess, so the Client
                    // is already subscribed to /example when either publication goes out and both
                    // can come back through OnReceive.
                    client.Publish(new PublishArgs { Channel = "/example", DataJson = "{\"from\":\"client\"}" });
                    new Publisher(requestUrl).Publish("/example", "{\"from\":\"publisher\"}");
                },
                OnReceive = e =>
                {
                    Console.WriteLine("received on {0}: {1}", e.Channel, e.DataJson);
                    // A third delivery would call Signal with the count already at zero, and
                    // CountdownEvent throws InvalidOperationException then.
                    received.Signal();
                }
            });

            // Waits at most 10000 ms for both signals; on a timeout the program still disconnects
            // instead of stopping there.
            if (!received.Wait(10000))
            {
                Console.WriteLine("timed out waiting for the publications");
            }
            client.Disconnect(new DisconnectArgs { Synchronous = true });
            Console.WriteLine("disconnected");
        }
    }
}
