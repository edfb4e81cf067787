// STAND-IN for xsp4, the ASP.NET host of the proxy example: Debian's mono-xsp4 4.2 stops at start on
// this mono (its Mono.Security no longer has the TLS types xsp4 loads). This plain host serves one
// ASP.NET folder (its .ashx handlers and web.config) on 127.0.0.1 through mono's own System.Web.
// Usage: mono AspNetHost.exe PORT FOLDER    (AspNetHost.exe must also be in FOLDER/bin)
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace LobbyCentral.StandIn
{
    public class AspNetHost : MarshalByRefObject
    {
        public static void Main(string[] args)
        {
            AspNetHost host = (AspNetHost)ApplicationHost.CreateApplicationHost(typeof(AspNetHost), "/", Path.GetFullPath(args[1]));
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", args[0]));
            listener.Start();
            Console.WriteLine("Serving {0} on http://127.0.0.1:{1}/", args[1], args[0]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                new Thread(() => Serve(host, context)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(AspNetHost host, HttpListenerContext context)
        {
            MemoryStream body = new MemoryStream();
            context.Request.InputStream.CopyTo(body);
            string contentType;
            int status;
            byte[] reply = host.Process(context.Request.HttpMethod, context.Request.Url.AbsolutePath.TrimStart('/'),
                context.Request.Url.Query.TrimStart('?'), context.Request.ContentType, body.ToArray(), out contentType, out status);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }

        // runs one request through ASP.NET, in the application's domain
        public byte[] Process(string verb, string page, string query, string contentType, byte[] body, out string replyContentType, out int status)
        {
            WorkerRequest request = new WorkerRequest(page, query, verb, contentType, body);
            HttpRuntime.ProcessRequest(request);
            request.Done.WaitOne();
            replyContentType = request.ReplyContentType;
            status = request.Status;
            return request.Reply.ToArray();
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        private class WorkerRequest : SimpleWorkerRequest
        {
            private readonly string verb;
            private readonly string contentType;
            private readonly byte[] body;

            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public readonly MemoryStream Reply = new MemoryStream();
            public string ReplyContentType = "text/html";
            public int Status = 200;

            public WorkerRequest(string page, string query, string verb, string contentType, byte[] body)
                : base(page, query, TextWriter.Null)
            {
                this.verb = verb;
                this.contentType = contentType;
                this.body = body;
            }

            public override string GetHttpVerbName() { return verb; }
            public override byte[] GetPreloadedEntityBody() { return body; }
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }

            /// <summary>
            /// Only Content-Type and Content-Length are taken from the incoming request;
            /// SimpleWorkerRequest gives null for every other known header, so headers such as
            /// cookies never reach ASP.NET, unlike a full ASP.NET host, which passes all request
            /// headers through.
            /// </summary>
            public override string GetKnownRequestHeader(int index)
            {
                if (index == HeaderContentType) { return contentType; }
                if (index == HeaderContentLength) { return body.Length.ToString(); }
                return base.GetKnownRequestHeader(index);
            }

            public override void SendStatus(int statusCode, string statusDescription) { Status = statusCode; }

            /// <summary>
            /// Only Content-Type is kept; every other response header is dropped here or by
            /// SimpleWorkerRequest's empty defaults, whereas a full ASP.NET host sends them to the
            /// client.
            /// </summary>
            public override void SendKnownResponseHeader(int index, string value)
            {
                if (index == HeaderContentType) { ReplyContentType = value; }
            }

            public override void SendResponseFromMemory(byte[] data, int length) { Reply.Write(data, 0, length); }
            public override void EndOfRequest() { Done.Set(); }
        }
    }
}
