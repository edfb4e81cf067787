/*
 * Base for the HTTP transports. Subclasses implement SendContent and Shutdown, callers go through
 * SendContentInternal, and subclasses report back through Respond. Started and Finished are
 * process-wide counters updated with Interlocked. Started counts every send, while Finished counts
 * only results that reach a callback. Respond measures latency from the tick count taken at start,
 * rewrites some exceptions and copies the send state onto the receive args before invoking the
 * callback.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Net;
using System.Threading;

namespace VALMEBEX.WebSync.Core
{
	public abstract class HttpTransfer
	{
        public static int Started = 0;
        public static int Finished = 0;

		public abstract void SendContent(SendContentArgs args);

        public abstract void Shutdown();

        internal void SendContentInternal(SendContentArgs args)
        {
            Interlocked.Increment(ref Started);
            args.StartTicks = Environment.TickCount;
            SendContent(args);
        }

		internal static void Cancel(SendContentArgs sendArgs)
		{
			if (sendArgs != null)
			{
				sendArgs.TriggerWatchdog();
			}
		}

		protected static void Respond(SendContentArgs sargs, ReceiveContentArgs rargs)
		{
            rargs.Latency = Environment.TickCount - sargs.StartTicks;

			if (sargs.Callback != null)
			{
				if (rargs.Exception != null)
				{
					if (rargs.Exception is WebException)
					{
						try
						{
							WebException we = (WebException)rargs.Exception;

							if (we.Response != null)
							{
								using (Stream readStream = we.Response.GetResponseStream())
								{
									using (StreamReader reader = new StreamReader(readStream))
									{
										string responseString = reader.ReadToEnd();

										// If the error response body parses to an Error with a
										// message, the WebException is rebuilt with that message
										// but keeps the original status, response and inner
										// exception. Any failure while reading or parsing leaves
										// the original exception in place.
										Error webSyncError = Error.FromJson(responseString);
										if (webSyncError != null && !string.IsNullOrEmpty(webSyncError.Message))
										{
											rargs.Exception = new WebException(webSyncError.Message, we.InnerException, we.Status, we.Response);
										}
									}
								}
							}
						}
						catch (Exception)
						{
						}
					}
					else if (rargs.Exception is System.Security.SecurityException)
					{
						rargs.Exception = new System.Security.SecurityException("Security error (possible cross-domain restrictions).", rargs.Exception);
					}
				}

				rargs.State = sargs.State;
                rargs.SendArgs = sargs;
                Interlocked.Increment(ref Finished);
				sargs.Callback(rargs);
			}
		}
    }
}
