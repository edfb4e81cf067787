using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Web;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Defines a proxy that acts on behalf of a client.
    /// </summary>
    public class Proxy
    {
        private const string DEFAULT_HTTP_SERVER_URL = "http://sync.example/request.ashx";
        private const string DEFAULT_HTTPS_SERVER_URL = "https://sync.example/request.ashx";

        /// <summary>
        /// Method that performs the proxy using default arguments.  As this proxy method acts on behalf of the client
        /// it assumes all request values in the query string.  However, the message value MUST always be passed in 
        /// using JSON.
        /// </summary>
        public static void Invoke()
        {
            Invoke(new ProxyInvokeArgs());
        }

        /// <summary>
        /// Method that performs the proxy using customized arguments.  As this proxy method acts on behalf of the client
        /// it assumes all request values in the query string.  However, the message value MUST always be passed in 
        /// using JSON.
        /// </summary>
        public static void Invoke(ProxyInvokeArgs args)
        {
            // Uses HttpContext.Current, so this must run on an ASP.NET request thread; outside a
            // request there is no context to read.
            HttpRequest request = HttpContext.Current.Request;
            HttpResponse response = HttpContext.Current.Response;

            try
            {
                string serverUrl;

                // Validate the request URL and method.  If we have no request URL, then pick the default server URL.
                serverUrl = args.RequestUrl;
                // A null or empty RequestUrl falls back to the default endpoint with the same
                // scheme as the inbound request, so an HTTPS page is proxied over HTTPS.
                if (String.IsNullOrEmpty(serverUrl))
                {
                    serverUrl = request.IsSecureConnection ? DEFAULT_HTTPS_SERVER_URL : DEFAULT_HTTP_SERVER_URL;
                }
                // Only GET and POST are forwarded; any other verb gets a 405 JSON error and
                // nothing is sent upstream.
                if (request.HttpMethod != "GET" && request.HttpMethod != "POST")
                {
                    WriteError(response, 405, "Invalid method specified. Please use GET or POST.");
                    return;
                }

                // Get the values from the query-string into a dictionary for easy building out
                Dictionary<string, string> values = new Dictionary<string, string>();
                // Every query item except "key" is forwarded. The "key" match ignores case, so
                // "KEY=abc" is taken as the domain key too, and a DomainKey already set in args
                // wins over the query value.
                foreach (string key in request.QueryString)
                {
                    if (String.Compare(key, "key", true) == 0)
                    {
                        // If no key was passed in, take it from the HTTP request
                        if (string.IsNullOrEmpty(args.DomainKey))
                        {
                            args.DomainKey = request.QueryString[key];
                        }
                    }
                    else if (key != null)
                    {
                        // an item without an equals sign has no key to forward it under
                        values[key] = request.QueryString[key];
                    }
                }

                // Get the message value
                bool messageInGet = false;
                // "message" is checked before "messages". Only the one that is found is removed
                // from the forwarded values, so if both are present "messages" stays in the query
                // string.
                string message = request.QueryString["message"];
                if (!String.IsNullOrEmpty(message))
                {
                    messageInGet = true;
                    values.Remove("message");
                }
                else
                {
                    message = request.QueryString["messages"];
                    if (!String.IsNullOrEmpty(message))
                    {
                        messageInGet = true;
                        values.Remove("messages");
                    }
                    else
                    {
                        // Validate the POST message content, if it exists
                        if (request.HttpMethod == "GET")
                        {
                            // A GET has no body to fall back on, so its message must come in the
                            // query string.
                            WriteError(response, 400, "Verb type GET was used, but GET parameters were invalid.");
                            return;
                        }
                        // Disposing the reader also closes the request input stream; the whole
                        // body is taken as one JSON string.
                        using (Stream requestStream = request.InputStream)
                        {
                            using (StreamReader reader = new StreamReader(requestStream))
                            {
                                message = reader.ReadToEnd();
                            }
                        }
                    }
                }
                // Empty from either source, query string or body, ends with a 400.
                if (String.IsNullOrEmpty(message))
                {
                    WriteError(response, 400, "No messages were found in the client request.");
                    return;
                }

                // Convert the message to a .NET object
                if (args.OnBeforeProxy != null)
                {
                    // Messages are parsed only when a before-hook exists; otherwise the raw text
                    // passes through unchanged. The hook may replace Messages and DomainKey, and
                    // both are read back after it returns.
                    Message[] messages = Message.FromJsonMultiple(message);

                    // Send off our before-event
                    var beforeArgs = new BeforeProxyArgs {
                        HttpContext = HttpContext.Current,
                        DomainKey = args.DomainKey,
                        Messages = messages
                    };
                    args.OnBeforeProxy(beforeArgs);

                    message = Message.ToJsonMultiple(beforeArgs.Messages);
                    args.DomainKey = beforeArgs.DomainKey;
                }

                // Put back the message if it came in the query string
                if (messageInGet)
                {
                    // Always re-added under "message", even if it arrived as "messages".
                    values["message"] = message;
                }

                // Add the key if we have one
                if (args.DomainKey != null)
                {
                    // Set after the before-hook, so a key changed there is the one sent upstream.
                    // A null key is left out, but an empty key is still sent as "key=".
                    values["key"] = args.DomainKey;
                }

                // Build the QueryString parameters
                List<string> queryParameters = new List<string>();
                foreach (KeyValuePair<string, string> pair in values)
                {
                    queryParameters.Add(HttpUtility.UrlEncode(pair.Key) + "="
                        + HttpUtility.UrlEncode(pair.Value));
                }

                // Append the query-string to the server URL
                string queryString = String.Join("&", queryParameters.ToArray());
                if (!String.IsNullOrEmpty(queryString))
                {
                    // Keeps a query already in the configured URL, e.g. "request.ashx?x=1" plus
                    // "message=m" becomes "request.ashx?x=1&message=m".
                    if (serverUrl.Contains("?"))
                    {
                        serverUrl += "&";
                    }
                    else
                    {
                        serverUrl += "?";
                    }
                    serverUrl += queryString;
                }

                // Create new upstream request with same method and content type
                Uri serverUri = BaseClient.AbsolutizeUrl(serverUrl);
                HttpWebRequest serverRequest = WebRequest.Create(serverUri) as HttpWebRequest;
                // Each proxied call uses its own connection; none is kept open for reuse.
                serverRequest.KeepAlive = false;
                serverRequest.Method = request.HttpMethod;
                serverRequest.Accept = "*/*";
                // With no client user agent this becomes " WebSync Proxy", with a leading space.
                serverRequest.UserAgent = request.UserAgent + " WebSync Proxy";
                if (request.UrlReferrer != null)
                {
                    serverRequest.Referer = request.UrlReferrer.ToString();
                }
                
                // Add the Referring Domain if needed
                if (!string.IsNullOrEmpty(request.Headers["referring-domain"])) {
                    serverRequest.Headers.Add("referring-domain", request.Headers["referring-domain"]);
                }

                serverRequest.ContentType = request.ContentType;

                // Invoke event for any end-user customization
                if (args.OnProxy != null)
                {
                    // Runs after the URL and headers are set and before any body is written, so
                    // the hook can still change headers on ServerRequest.
                    args.OnProxy(new ProxyArgs {
                        HttpContext = HttpContext.Current,
                        ServerRequest = serverRequest,
                        DomainKey = args.DomainKey
                    });
                }

                // Copy inbound POST parameters (if needed)
                if (!messageInGet)
                {
                    // The message goes in the body only when it did not come in the query string;
                    // opening the request stream must stay after all header changes.
                    using (Stream serverStream = serverRequest.GetRequestStream())
                    {
                        using (StreamWriter writer = new StreamWriter(serverStream))
                        {
                            writer.Write(message);
                        }
                    }
                }

                // Get response for upstream request
                HttpWebResponse serverResponse = serverRequest.GetResponse() as HttpWebResponse;
                // The upstream content type is passed through so the client parses the reply the
                // same way.
                response.ContentType = serverResponse.ContentType;

                // Stream upstream response to client
                using (Stream serverResponseStream = serverResponse.GetResponseStream())
                {
                    using (StreamReader reader = new StreamReader(serverResponseStream))
                    {
                        String output = reader.ReadToEnd();
                        // The after-hook runs only for non-empty output. The reply must parse as
                        // messages, so any other JSON throws into the catch below.
                        if (!string.IsNullOrEmpty(output) && args.OnAfterProxy != null)
                        {
                            Message[] messages = Message.FromJsonMultiple(output);
                            AfterProxyArgs afterArgs = new AfterProxyArgs {
                                HttpContext = HttpContext.Current,
                                DomainKey = args.DomainKey,
                                Messages = messages
                            };
                            args.OnAfterProxy(afterArgs);
                            output = Message.ToJsonMultiple(afterArgs.Messages);
                        }

                        response.Write(output);
                    }
                }
            }
            catch(Exception ex)
            {
                // Response.End in WriteError raises this abort. Rethrowing keeps the abort going
                // instead of writing a second, 500 response.
                if (ex.GetType() == typeof(System.Threading.ThreadAbortException))
                {
                    // handle the special case of an abort without stopping the
                    // thread from aborting (as is default behavior in .NET)
                    throw;
                }

                // Lets the caller handle failures itself instead of getting a JSON 500.
                if (args.ThrowExceptions)
                {
                    throw;
                }

                WriteError(response, 500, ex.Message);
            }
        }

        /// <summary>
        /// Writes {"error": message} with the given status code. Response.End then raises
        /// ThreadAbortException, which Invoke's catch rethrows.
        /// </summary>
        private static void WriteError(HttpResponse response, int code, string message)
        {
            Error error = new Error {
                Message = message
            };

            response.StatusCode = code;
            response.Write(error.ToJson());
            response.End();
        }
    }
}
