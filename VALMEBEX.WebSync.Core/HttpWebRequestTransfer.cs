/*
 * Sends content as an HTTP POST with HttpWebRequest. It retries up to args.Retries extra times,
 * and a watchdog guards each attempt by aborting the request on timeout. Synchronous sends loop on
 * the calling thread, calling Begin and End pairs back to back. Asynchronous sends chain
 * StartAsyncRequest, EndGetRequestStream and EndGetResponse through one State object. In that
 * object, Attempt counts from 0 and Aborted is set by the timeout callback. A manually triggered
 * watchdog stops further retries even when attempts remain. Responses sent with gzip or deflate
 * are decompressed before being read as text. Apart from a thread abort while the response is
 * read, each path ends in Finish, which hands the body or the exception to HttpTransfer.Respond.
 */
using System;
using System.IO.Compression;
using System.Threading;
using System.Net;
using System.IO;

namespace VALMEBEX.WebSync.Core
{
	public class HttpWebRequestTransfer : HttpTransfer
	{
		#region Private state class

		/// <summary>
		/// Context for one send, carried across retries and async callbacks. The same instance is
		/// reused, so Attempt keeps counting while Request is replaced on each attempt.
		/// </summary>
		private class State
		{
			public SendContentArgs Args { get; set; }
			public HttpWebRequest Request { get; set; }
			public int Attempt { get; set; }
			public bool Aborted { get; set; }
        }

        #endregion

        public override void Shutdown()
        {
            //Nothing to do
        }

        #region Timeout logic

		/// <summary>
		/// Invoked by the watchdog when it fires. Aborted is set only after Abort returns, so if
		/// Abort throws, the flag is not set by this call.
		/// </summary>
		private void RequestTimeoutCallback(object state)
		{
			State hwrState = (State)state;
			try
			{
				hwrState.Request.Abort();
				hwrState.Aborted = true;
			}
			catch (Exception)
			{
				//Abort was already called internally, this exception can be ignored...
			}
		}
		#endregion

        private static HttpWebRequest CreateRequest(SendContentArgs args)
		{
			// Runs on every attempt, so each retry passes args.Url, as already reassigned by
			// earlier attempts, through AddCookielessAutoDetectToUrl again.
			if (args.SupportCookielessAutoDetect)
			{
				args.Url = BaseClient.AddCookielessAutoDetectToUrl(args.Url);
			}
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(args.Url);
			req.Method = "POST";
			req.ContentType = args.WriteContentType;
			// Advertises compression, which the response readers undo. Turning off
			// Expect100Continue sends the body without waiting for a 100 Continue reply, and
			// turning off Nagle sends small writes right away.
			req.Headers.Add(HttpRequestHeader.AcceptEncoding, "gzip,deflate");
			req.ServicePoint.Expect100Continue = false;
			req.ServicePoint.UseNagleAlgorithm = false;
			req.Referer = args.Referrer;

            // Gives the caller the finished request to adjust before any data is sent.
            if (args.OnRequestCreated != null)
            {
                args.OnRequestCreated(new RequestCreatedArgs() { Sender = args.Sender, Request = req });
            }

            return req;
        }
        
        public override void SendContent(SendContentArgs args)
		{
			// Attempt starts at -1 because both paths increment it before trying, which makes the
			// first attempt 0. With Retries = 2, attempts 0, 1 and 2 run, and the failure of
			// attempt 2 is reported.
			State state = new State() { Args = args, Attempt = -1 };

			if (args.Synchronous)
			{
				string content = null;
				for (int attempt = 0; attempt <= args.Retries; attempt++)
				{
					state.Attempt++;
                    try
                    {
                        state.Request = CreateRequest(args);
                    }
                    catch (Exception ex)
                    {
                        // A request that cannot be created is reported at once, with no retry.
                        Finish(args, new ReceiveContentArgs() { Exception = ex });
                        return;
                    }

                    try
					{
						// Started before the request stream is opened, so the timeout covers
						// connecting, sending and reading the response.
						args.StartWatchdog(RequestTimeoutCallback, state);
						// Calling End straight after Begin blocks this thread until the step
						// completes, while the watchdog can still abort the request from another
						// thread.
						IAsyncResult ar = state.Request.BeginGetRequestStream(null, null);
						using (Stream sendStream = state.Request.EndGetRequestStream(ar))
						{
							using (StreamWriter writer = new StreamWriter(sendStream))
							{
								writer.Write(args.WriteContent);
							}
						}

						ar = state.Request.BeginGetResponse(null, null);
						using (HttpWebResponse response = (HttpWebResponse)state.Request.EndGetResponse(ar))
						{
							Stream readStream = response.GetResponseStream();

							// The encoding is lowered so the match ignores case. Gzip is checked
							// first, and any other encoding is read as is.
							string contentEncoding = response.ContentEncoding.ToLower();
							if (contentEncoding.Contains("gzip"))
							{
								readStream = new GZipStream(readStream, CompressionMode.Decompress);
							}
							else if (contentEncoding.Contains("deflate"))
							{
								readStream = new DeflateStream(readStream, CompressionMode.Decompress);
							}

							using (StreamReader sr = new StreamReader(readStream))
							{
								content = sr.ReadToEnd();
							}
							readStream.Close();
						}
						args.StopWatchdog();
					}
					catch (Exception ex)
					{
						args.StopWatchdog();
						// The last attempt, or a manually triggered watchdog, ends the loop with
						// this exception; otherwise the loop moves on to the next attempt.
						if (attempt == args.Retries || args.WatchdogTriggeredManually)
						{
							Finish(args, new ReceiveContentArgs() { Exception = ex });
							return;
						}
						// release the error response's connection before the next attempt
						(ex as WebException)?.Response?.Close();
						continue;
					}
					// Reached only on success, leaving content set for Finish below.
					break;
				}
                Finish(args, new ReceiveContentArgs() { ReadContent = content });
				return;
			}

			// The asynchronous path returns at once, and the result arrives later through the
			// callbacks below.
			StartAsyncRequest(state);
		}

		private void StartAsyncRequest(State state)
		{
			// Reset on each attempt, so an abort of the previous request does not count against
			// the new one.
			state.Aborted = false;
			state.Attempt++;
            try
            {
                state.Request = CreateRequest(state.Args);
            }
            catch (Exception ex)
            {
                Finish(state.Args, new ReceiveContentArgs() { Exception = ex });
                return;
            }

            try
			{
				state.Args.StartWatchdog(RequestTimeoutCallback, state);
				state.Request.BeginGetRequestStream(new AsyncCallback(EndGetRequestStream), state);
			}
			catch (Exception ex)
			{
				state.Args.StopWatchdog();
				// A failing Begin call is retried by calling this method again directly, so the
				// recursion depth is bounded by Retries. On success the chain continues in
				// EndGetRequestStream.
				if (state.Attempt == state.Args.Retries || state.Args.WatchdogTriggeredManually)
				{
					Finish(state.Args, new ReceiveContentArgs() { Exception = ex });
				}
				else
				{
					StartAsyncRequest(state);
				}
			}
		}

		private void EndGetRequestStream(IAsyncResult asyncResult)
		{
			State state = asyncResult.AsyncState as State;
			// The timeout fired before the stream was ready. This attempt counts as failed and is
			// either retried or reported as a timeout.
			if (state.Aborted)
			{
				state.Args.StopWatchdog();
				if (state.Attempt == state.Args.Retries || state.Args.WatchdogTriggeredManually)
				{
					Finish(state.Args, new ReceiveContentArgs() { Exception = new Exception("Request aborted by timeout.") });
				}
				else
				{
					StartAsyncRequest(state);
				}
				return;
			}

			try
			{
				using (Stream sendStream = state.Request.EndGetRequestStream(asyncResult))
				{
					using (StreamWriter writer = new StreamWriter(sendStream))
					{
						writer.Write(state.Args.WriteContent);
					}
				}

				// The watchdog keeps running into the response stage. It is stopped only once the
				// response has been read or an error occurs.
				state.Request.BeginGetResponse(new AsyncCallback(EndGetResponse), state);
			}
			catch (Exception ex)
			{
				state.Args.StopWatchdog();
				if (state.Attempt == state.Args.Retries || state.Args.WatchdogTriggeredManually)
				{
					Finish(state.Args, new ReceiveContentArgs() { Exception = ex });
				}
				else
				{
					StartAsyncRequest(state);
				}
			}
		}

		private void EndGetResponse(IAsyncResult asyncResult)
		{
			State state = asyncResult.AsyncState as State;
			string content = null;

			if (state.Aborted)
			{
				state.Args.StopWatchdog();
				if (state.Attempt == state.Args.Retries || state.Args.WatchdogTriggeredManually)
				{
					Finish(state.Args, new ReceiveContentArgs() { Exception = new Exception("Request aborted by timeout.") });
                }
                else
                {
					StartAsyncRequest(state);
				}
				return;
			}

			try
			{
				using (HttpWebResponse response = (HttpWebResponse)state.Request.EndGetResponse(asyncResult))
				{
					Stream readStream = response.GetResponseStream();

					string contentEncoding = response.ContentEncoding.ToLower();
					if (contentEncoding.Contains("gzip"))
					{
						readStream = new GZipStream(readStream, CompressionMode.Decompress);
					}
					else if (contentEncoding.Contains("deflate"))
					{
						readStream = new DeflateStream(readStream, CompressionMode.Decompress);
					}

					using (StreamReader sr = new StreamReader(readStream))
					{
						content = sr.ReadToEnd();
					}
					readStream.Close();
				}
				state.Args.StopWatchdog();
			}
			catch (Exception ex)
			{
				state.Args.StopWatchdog();
				if (ex is ThreadAbortException)
				{
					// the thread is ending (as at process exit): no failed request to retry or report
					return;
				}
				if (state.Attempt == state.Args.Retries || state.Args.WatchdogTriggeredManually)
				{
					Finish(state.Args, new ReceiveContentArgs() { Exception = ex });
                }
                else
                {
					// release the error response's connection before the next attempt
					(ex as WebException)?.Response?.Close();
					StartAsyncRequest(state);
				}
				return;
			}
			// outside the try, so that an exception in the caller's callback is not taken for a failed request
			Finish(state.Args, new ReceiveContentArgs() { ReadContent = content });
		}

		/// <summary>
		/// Forwards to Respond, which records latency and invokes the caller's callback when one is
		/// set.
		/// </summary>
		private static void Finish(SendContentArgs sargs, ReceiveContentArgs rargs)
		{
            Respond(sargs, rargs);
		}
	}
}
