/*
 * Tests host a copy of the Proxy example under ASP.NET and call its handlers in-process through
 * AspNetHost. xUnit makes a new instance for each test, so the constructor builds a fresh
 * temporary folder every time. The example's web.config is rewritten to the StandIn's request URL,
 * and events.ashx is added to record the order in which Proxy.Invoke raises its events. Dispose
 * stops the StandIn and deletes the folder.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Hosting;
using LobbyCentral.StandIn;
using VALMEBEX.WebSync.Core;
using Xunit;

namespace LobbyCentral.Tests
{
    // the proxy example's folder, served by ASP.NET with its web.config pointed at the stand-in
    public class ProxyTests : IDisposable
    {
        /// <summary>
        /// the first message's channel is appended before proxying and the domain key while
        /// proxying; the list plus "after" is then written as a JSON string into the first reply
        /// message's events extension.
        /// </summary>
        private const string EventsHandler = @"<%@ WebHandler Language=""C#"" Class=""EventsHandler"" %>
using System.Configuration;
using System.Web;
using VALMEBEX.WebSync.Core;
public class EventsHandler : IHttpHandler
{
    public void ProcessRequest(HttpContext context)
    {
        string events = """";
        Proxy.Invoke(new ProxyInvokeArgs
        {
            RequestUrl = ConfigurationManager.AppSettings[""WebSyncServer""],
            OnBeforeProxy = e => events += e.Messages[0].Channel + "","",
            OnProxy = e => events += e.DomainKey + "","",
            OnAfterProxy = e => e.Messages[0].Extensions.SetValueJson(""events"", ""\"""" + events + ""after\"""")
        });
    }
    public bool IsReusable { get { return false; } }
}";

        private readonly StandIn standIn = new StandIn();
        /// <summary>
        /// a GUID name keeps each test's folder apart.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "proxy-" + Guid.NewGuid().ToString("N"));
        private readonly AspNetHost host;

        public ProxyTests()
        {
            string example = AppDomain.CurrentDomain.BaseDirectory;
            // climbs parent folders until one holds examples; TrimEnd matters because
            // GetDirectoryName of a path ending in a slash returns that same folder.
            while (!Directory.Exists(Path.Combine(example, "examples")))
            {
                example = Path.GetDirectoryName(example.TrimEnd('/'));
            }
            example = Path.Combine(example, "examples", "Proxy");
            Directory.CreateDirectory(Path.Combine(folder, "bin"));
            File.Copy(Path.Combine(example, "proxy.ashx"), Path.Combine(folder, "proxy.ashx"));
            // the example's server address is replaced by the StandIn's.
            File.WriteAllText(Path.Combine(folder, "web.config"), File.ReadAllText(Path.Combine(example, "web.config")).Replace("http://127.0.0.1:8088/request.ashx", standIn.RequestUrl));
            File.WriteAllText(Path.Combine(folder, "events.ashx"), EventsHandler);
            foreach (Type type in new[] { typeof(Proxy), typeof(AspNetHost) })
            {
                // ASP.NET loads assemblies from the application's bin folder, so the assemblies of
                // Proxy and AspNetHost are copied there.
                File.Copy(type.Assembly.Location, Path.Combine(folder, "bin", Path.GetFileName(type.Assembly.Location)));
            }
            // the host is created in a new application domain rooted at folder, at virtual path
            // "/".
            host = (AspNetHost)ApplicationHost.CreateApplicationHost(typeof(AspNetHost), "/", folder);
        }

        public void Dispose()
        {
            standIn.Dispose();
            Directory.Delete(folder, true);
        }

        private string Get(string page, string query, out int status)
        {
            string contentType;
            // a GET with an empty body; the reply bytes are read as UTF-8.
            return Encoding.UTF8.GetString(host.Process("GET", page, query, null, new byte[0], out contentType, out status));
        }

        [Fact]
        public void InvokeForwardsTheClientsMessagesToTheServerAndBackThroughItsEvents()
        {
            int status;
            string reply = Get("events.ashx", "key=k1&debug&message=" + HttpUtility.UrlEncode("[{\"channel\":\"/meta/handshake\",\"id\":\"1\",\"version\":\"1.0\"}]"), out status);
            Assert.Equal(200, status);
            Message handshake = Message.FromJsonMultiple(reply)[0];
            Assert.Equal("/meta/handshake", handshake.Channel);
            Assert.False(string.IsNullOrEmpty(handshake.ClientId));
            // the trace shows the order: BeforeProxy gives the channel, OnProxy the key k1 from
            // the query, AfterProxy the closing "after".
            Assert.Equal("\"/meta/handshake,k1,after\"", handshake.Extensions.GetValueJson("events"));
        }

        [Fact]
        public void InvokeAnswersAGetWithoutMessagesWithAJsonError()
        {
            int status;
            // without a message parameter, the GET is refused with status 400 and a JSON error
            // body.
            string reply = Get("proxy.ashx", "key=k1", out status);
            Assert.Equal(400, status);
            Assert.Equal("Verb type GET was used, but GET parameters were invalid.", Error.FromJson(reply).Message);
        }
    }
}
