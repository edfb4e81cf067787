using System.Threading;
using System.ComponentModel;
using System;
using VALMEBEX.WebSync;
using System.Xml.Serialization;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Transfer method parameters.
    /// </summary>
    public class SendContentArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SendContentArgs"/> class.
        /// </summary>
        public SendContentArgs()
        {
            // Timeout defaults to 15000 ms, which is the delay StartWatchdog uses. Retries stays
            // 0, Synchronous stays false and StartTicks stays 0 unless set.
            Timeout = 15000;
            // Cookieless auto-detection is on by default and must be turned off explicitly.
            SupportCookielessAutoDetect = true;
        }

        /// <summary>
        /// Gets or sets the sender.
        /// </summary>
        public object Sender { get; set; }

        /// <summary>
        /// Gets or sets the content writtent to the client.
        /// </summary>
        public string WriteContent { get; set; }

        /// <summary>
        /// Gets or sets the content type of the data being written with the request.
        /// </summary>
        public string WriteContentType { get; set; }

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        [DisplayName("URL")]
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to process synchronously.
        /// </summary>
        public bool Synchronous { get; set; }

        /// <summary>
        /// Gets or sets the number of times the method will retry before failing.
        /// </summary>
        public int Retries { get; set; }

        /// <summary>
        /// Gets or sets the referrer.
        /// </summary>
        public string Referrer { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether cookieless session tracking is supported.
        /// </summary>
        public bool SupportCookielessAutoDetect { get; set; }

        /// <summary>
        /// Gets or sets the callback method to call when the content is read back from the server connection.
        /// </summary>
        public SingleCallback<ReceiveContentArgs> Callback { get; set; }

        /// <summary>
        /// Gets or sets the callback that is invoked just before the request is sent.
        /// </summary>
        public SingleCallback<RequestCreatedArgs> OnRequestCreated { get; set; }

        /// <summary>
        /// Gets or sets the timeout in milliseconds. The default is 15000.
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// Gets or sets the state data for this request.
        /// </summary>
        public object State { get; set; }

        /// <summary>
        /// Gets or sets the start tick count.
        /// </summary>
        public int StartTicks { get; set; }

        /// <summary>
        /// Gets the watchdog that will expedite failure handling in the event that you are using the
        /// synchronous execution model and you don't have complete control over your environment. Call
        /// this immediately after calling one of the transfer methods to expedite this request's timeout.
        /// Call <see cref="StopWatchdog"/> to cancel the watchdog.
        /// </summary>
        public Timer Watchdog { get; internal set; }

        /// <summary>
        /// Guards Watchdog, so start, stop and trigger never act on a timer that another thread is
        /// replacing or disposing. Each instance has its own lock.
        /// </summary>
        [NonSerialized]
        private object WatchdogLock = new object();

        /// <summary>
        /// Gets a value indicating whether the watchdog was triggered manually.
        /// </summary>
        /// <value>
        /// <c>true</c> if the watchdog was triggered manually; otherwise, <c>false</c>.
        /// </value>
        public bool WatchdogTriggeredManually { get; internal set; }

        /// <summary>
        /// Starts the watchdog.
        /// </summary>
        /// <param name="callback">The callback.</param>
        public void StartWatchdog(TimerCallback callback, object state)
        {
            // A restart clears any earlier manual trigger before the new timer is armed.
            WatchdogTriggeredManually = false;

            lock (WatchdogLock)
            {
                if (Watchdog != null)
                {
                    // The earlier timer is disposed before it is replaced, so at most one watchdog
                    // timer exists per instance.
                    Watchdog.Dispose();
                }

                // One-shot: the timer fires once after Timeout ms (15000 by default) and never
                // repeats, because the period is Infinite. A Timeout of -1 never fires, and other
                // negative values make the Timer constructor throw.
                Watchdog = new Timer(callback, state, Timeout, System.Threading.Timeout.Infinite);
            }
        }

        /// <summary>
        /// Stops the watchdog.
        /// </summary>
        public void StopWatchdog()
        {
            lock (WatchdogLock)
            {
                if (Watchdog != null)
                {
                    // The timer is disarmed before disposal, and the property is nulled so that
                    // later stop or trigger calls do nothing.
                    Watchdog.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                    Watchdog.Dispose();
                    Watchdog = null;
                }
            }
        }

        /// <summary>
        /// Triggers the watchdog manually.
        /// </summary>
        public void TriggerWatchdog()
        {
            lock (WatchdogLock)
            {
                // With no running watchdog, triggering does nothing and WatchdogTriggeredManually
                // stays false.
                if (Watchdog != null)
                {
                    WatchdogTriggeredManually = true;
                    // A due time of 0 runs the callback at once on a thread-pool thread, still
                    // only once.
                    Watchdog.Change(0, System.Threading.Timeout.Infinite);
                }
            }
        }
    }
}
