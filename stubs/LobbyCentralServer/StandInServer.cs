// STAND-IN: one small HTTP server on 127.0.0.1 serving the two servers that Desktop Alert talks to:
// /LobbyHandler.ashx (LobbyHandlerStandIn) and POST /request.ashx (WebSyncStandIn).
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace LobbyCentral.StandIn
{
    public class StandInServer
    {
        private readonly HttpListener listener = new HttpListener();

        public WebSyncStandIn WebSync { get; private set; }
        public LobbyHandlerStandIn Lobby { get; private set; }

        // the LobbyHandler URLs asked for, as a server's log would show them
        public readonly ConcurrentQueue<string> LobbyUrls = new ConcurrentQueue<string>();

        public StandInServer(int port, string dataFile)
        {
            WebSync = new WebSyncStandIn();
            Lobby = new LobbyHandlerStandIn(dataFile, WebSync);
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = listener.GetContext();
                        new Thread(() => Serve(context)) { IsBackground = true }.Start();
                    }
                    catch (Exception)
                    {
                        // the listener was stopped
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Serve(HttpListenerContext context)
        {
            string reply;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                if (path.EndsWith("/LobbyHandler.ashx", StringComparison.OrdinalIgnoreCase))
                {
                    LobbyUrls.Enqueue(context.Request.RawUrl);
                    // the action's parameters come in the query or, posted, in the body
                    NameValueCollection query = new NameValueCollection(context.Request.QueryString);
                    using (StreamReader reader = new StreamReader(context.Request.InputStream))
                    {
                        query.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
                    }
                    reply = Lobby.Handle(query);
                }
                else if (path.EndsWith("/request.ashx", StringComparison.OrdinalIgnoreCase) && context.Request.QueryString["message"] != null)
                {
                    // messages in the query, as the proxy forwards a GET
                    reply = WebSync.Handle(context.Request.QueryString["message"]);
                }
                else if (path.EndsWith("/request.ashx", StringComparison.OrdinalIgnoreCase) && context.Request.HttpMethod == "POST")
                {
                    using (StreamReader reader = new StreamReader(context.Request.InputStream))
                    {
                        reply = WebSync.Handle(reader.ReadToEnd());
                    }
                }
                else
                {
                    context.Response.StatusCode = 404;
                    reply = "";
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                context.Response.StatusCode = 500;
                reply = ex.Message;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            try
            {
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // the caller went away
            }
        }
    }
}
