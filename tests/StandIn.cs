/*
 * StandIn runs a StandInServer on a free loopback port for one test and exposes its base URL, the
 * request.ashx URL and a helper for LobbyHandler calls; Dispose stops the server. WaitFor is the
 * polling loop that tests wait with.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LobbyCentral.StandIn;

namespace LobbyCentral.Tests
{
    // the stand-in servers on a free port of 127.0.0.1, with a fresh copy of their data
    public sealed class StandIn : IDisposable
    {
        public StandInServer Server { get; private set; }
        public string Url { get; private set; }
        public string RequestUrl { get { return Url + "/request.ashx"; } }

        public StandIn()
        {
            ServicePointManager.DefaultConnectionLimit = 64;
            // port 0 lets the system pick a free port, which is read and released for the server.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server = new StandInServer(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lobby-data.json"));
            Server.WebSync.PollTimeout = 2000;
            Server.Start();
            Url = "http://127.0.0.1:" + port;
        }

        // calls a LobbyHandler action, as the real server's other clients would
        public string Lobby(string query)
        {
            using (WebClient web = new WebClient())
            {
                // every call is made for company acme; the caller's query follows the ampersand.
                return web.DownloadString(Url + "/LobbyHandler.ashx?co_id=acme&" + query);
            }
        }

        public void Dispose()
        {
            Server.Stop();
        }

        public static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            // a condition already true returns at once; otherwise it is checked every 20 ms until
            // the deadline, then false is returned, e.g. about 50 checks for 1000 ms.
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                {
                    return false;
                }
                Thread.Sleep(20);
            }
            return true;
        }
    }
}
