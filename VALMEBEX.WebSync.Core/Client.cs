/*
 * Runs a Bayeux-style client over HTTP long polling. A handshake on /meta/handshake gets a client
 * id. After that, a repeating /meta/connect poll on a separate stream transfer delivers channel
 * messages. Bind, unbind, subscribe, unsubscribe, publish and disconnect requests are queued by
 * URL and synchronous flag, then sent as one JSON body per queue key once the client is connected.
 * Each public operation raises a static before event that can cancel it and builds a ClientRequest
 * whose Callback and State route the reply back. That callback raises an after event, then the
 * call's failure or success handler, then its complete handler. Server advice read from every
 * reply sets the reconnect delay and decides how a failed poll recovers. Confirmed binds and
 * subscribes are cached and listed in ReconnectOrder, so each successful handshake replays them in
 * order; a successful disconnect clears that list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace VALMEBEX.WebSync.Core {
  /// <summary>
  /// Disposable because it holds a reconnect timer and two HTTP transfers, which Dispose stops and
  /// shuts down.
  /// </summary>
  public class Client : BaseClient, IDisposable {
    /// <summary>
    /// Sent in every handshake message as the client's protocol version, together with
    /// MinimumVersion below.
    /// </summary>
    private const string Version = "1.0";

    private const string MinimumVersion = "1.0";

    #region Public Properties

    /// <summary>
    /// Gets the client's unique Id. This is the
    /// same as <see cref="ClientId"/>.
    /// </summary>
    public string Id {
      // ClientId is null until a handshake reply supplies one. StreamCallback sets it back to null
      // when a poll fails with no server responses and StayConnected is set.
      get { return ClientId; }
    }

    /// <summary>
    /// Gets the client's unique Id.
    /// </summary>
    public string ClientId { get; private set; }

    /// <summary>
    /// Gets or sets the domain key to use.
    /// </summary>
    public string DomainKey { get; protected internal set; }

    /// <summary>
    /// Gets or sets the request URL to use for the stream.
    /// </summary>
    public string StreamRequestUrl { get; protected internal set; }

    /// <summary>
    /// Gets or sets the request timeout to use for the stream.
    /// </summary>
    public int StreamRequestTimeout { get; protected internal set; }

    /// <summary>
    /// Gets or sets whether or not to ignore what the server recommends as the
    /// interval before the client reconnects.
    /// </summary>
    public bool IgnoreBayeuxIntervalAdvice { get; protected internal set; }

    /// <summary>
    /// Gets the connection state of the client.
    /// </summary>
    public ClientState State { get; private set; }

    /// <summary>
    /// Gets or sets custom state to associate with the client.
    /// </summary>
    public object UserState { get; set; }

    /// <summary>
    /// Gets or sets the URL of a proxy to direct Connect() requests to.
    /// Useful for proxying cross-domain requests.
    /// </summary>
    public string ConnectProxyUrl { get; set; }

    /// <summary>
    /// Gets or sets the URL of a proxy to direct Disconnect() requests to.
    /// Useful for proxying cross-domain requests.
    /// </summary>
    public string DisconnectProxyUrl { get; set; }

    /// <summary>
    /// Gets or sets the URL of a proxy to direct Bind() requests to.
    /// Useful for proxying cross-domain requests.
    /// </summary>
    public string BindProxyUrl { get; set; }

    /// <summary>
    /// Gets or sets the URL of a proxy to direct Unbind() requests to.
    /// Useful for proxying cross-domain requests.
    /// </summary>
    public string UnbindProxyUrl { get; set; }

    /// <summary>
    /// Gets or sets the URL of a proxy to direct Subscribe() requests to.
    /// Useful for proxying cross-domain requests.
    /// </summary>
    public string SubscribeProxyUrl { get; set; }

    /// <summary>
    /// Gets or sets the URL of a proxy to direct Unsubscribe() requests to.
    /// Useful for proxying cross-domain requests.
    /// </summary>
    public string UnsubscribeProxyUrl { get; set; }

    /// <summary>
    /// Gets or sets the URL of a proxy to direct Publish() requests to.
    /// Useful for proxying cross-domain requests.
    /// </summary>
    public string PublishProxyUrl { get; set; }

    #endregion

    #region Internal Properties

    /// <summary>
    /// Gets or sets the request used for streaming. The property is
    /// used primarily for testing.
    /// </summary>
    internal HttpTransfer StreamHttpTransfer { get; set; }

    #endregion

    #region Public Events

    /// <summary>
    /// These events are static, so every Client instance raises them. A handler receives the
    /// raising client as its first argument and must use it to tell clients apart. Before handlers
    /// can set Cancel to stop the call entirely. After handlers see latency, exception and
    /// response, and can set Cancel to suppress the call's own failure, success and complete
    /// handlers.
    /// </summary>
    public static event DoubleCallback<Client, BeforeConnectArgs> OnBeforeConnect;
    public static event DoubleCallback<Client, AfterConnectArgs> OnAfterConnect;

    public static event DoubleCallback<Client, BeforeDisconnectArgs> OnBeforeDisconnect;
    public static event DoubleCallback<Client, AfterDisconnectArgs> OnAfterDisconnect;

    public static event DoubleCallback<Client, BeforeBindArgs> OnBeforeBind;
    public static event DoubleCallback<Client, AfterBindArgs> OnAfterBind;

    public static event DoubleCallback<Client, BeforeUnbindArgs> OnBeforeUnbind;
    public static event DoubleCallback<Client, AfterUnbindArgs> OnAfterUnbind;

    public static event DoubleCallback<Client, BeforeSubscribeArgs> OnBeforeSubscribe;
    public static event DoubleCallback<Client, AfterSubscribeArgs> OnAfterSubscribe;

    public static event DoubleCallback<Client, BeforeUnsubscribeArgs> OnBeforeUnsubscribe;
    public static event DoubleCallback<Client, AfterUnsubscribeArgs> OnAfterUnsubscribe;

    public static event DoubleCallback<Client, BeforePublishArgs> OnBeforePublish;
    public static event DoubleCallback<Client, AfterPublishArgs> OnAfterPublish;

    #endregion

    #region Private Fields

    /// <summary>
    /// Key-to-record map of the records the server has confirmed as bound. Bind and unbind
    /// callbacks update it under BindArgsCacheLock, and GetBoundRecords hands out clones of it.
    /// </summary>
    private BoundRecords BoundRecords;

    /// <summary>
    /// Connect calls made while a handshake is already in flight. After a successful handshake the
    /// list is swapped out under StateLock, and each entry gets the after event and its success and
    /// complete handlers with the same response.
    /// </summary>
    private List<ConnectArgs> ConnectArgsQueue;

    /// <summary>
    /// Source of message ids. Send increments it atomically for each message, so the first message
    /// ever sent gets id 1.
    /// </summary>
    private int Counter;

    /// <summary>
    /// Sent as the "token" query parameter on every request URL.
    /// </summary>
    private string Token;

    /// <summary>
    /// One-shot timer that delays the next poll by LastInterval. A new timer is created each time a
    /// reconnect is scheduled.
    /// </summary>
    private System.Threading.Timer ReconnectTimer;

    /// <summary>
    /// Hosts from the most recent advice that carried a host list.
    /// </summary>
    private string[] LastHosts;

    /// <summary>
    /// Delay in milliseconds before the next poll, taken from server advice. At 0 the timer fires
    /// immediately.
    /// </summary>
    private int LastInterval;

    /// <summary>
    /// Null until some advice carries a reconnect value. StreamCallback reads it to choose between
    /// rehandshake, retry and failure.
    /// </summary>
    private BayeuxReconnectAdvice? LastReconnect;

    /// <summary>
    /// Send arguments of the most recent stream poll, replaced on every stream send.
    /// </summary>
    private SendContentArgs LastStreamSendArgs;

    /// <summary>
    /// Arguments of the latest Connect call, even one cancelled by its before event. The
    /// parameterless Reconnect reuses them; they are null before the first Connect.
    /// </summary>
    private ConnectArgs LastConnectArgs;

    private object CustomHandlersLock;

    /// <summary>
    /// Per-channel receive handlers. When a stream message's channel has an entry here, it takes
    /// precedence over the subscription's own OnReceive.
    /// </summary>
    private Dictionary<string, SingleCallback<ReceiveArgs>> CustomHandlers;

    /// <summary>
    /// Fallback receiver for stream messages that have neither a custom handler nor a subscription
    /// with an OnReceive. Taken from the latest ConnectArgs that supplied one.
    /// </summary>
    private SingleCallback<ReceiveArgs> OnUnhandledReceive;

    /// <summary>
    /// Guards State, the connect queue and the request queue, so that a check and the change that
    /// follows it happen atomically.
    /// </summary>
    private object StateLock;

    /// <summary>
    /// Pending requests grouped by a key made of "1" or "0" for the synchronous flag followed by
    /// the target URL. ProcessQueue sends each group as a single batch.
    /// </summary>
    private Dictionary<string, List<ClientRequest>> RequestQueue;

    private object ReconnectOrderLock;

    /// <summary>
    /// BindArgs and SubscribeArgs in the order their first bind or subscribe succeeded. Each
    /// successful handshake walks this list to restore server-side state.
    /// </summary>
    private List<Extensible> ReconnectOrder;

    private object BindArgsCacheLock;

    /// <summary>
    /// Maps each confirmed record key to the BindArgs that bound it. Several keys can share one
    /// BindArgs object.
    /// </summary>
    private Dictionary<string, BindArgs> BindArgsCache;

    private object SubscribeArgsCacheLock;

    /// <summary>
    /// Maps each confirmed channel to the SubscribeArgs that subscribed it. Its keys double as the
    /// list GetSubscribedChannels returns.
    /// </summary>
    private Dictionary<string, SubscribeArgs> SubscribeArgsCache;

    /// <summary>
    /// While true, ProcessQueue sends nothing, so queued requests build up until EndBatch.
    /// </summary>
    private bool InBatch;

    /// <summary>
    /// True from the moment a disconnect is requested until its reply is handled. While set,
    /// StreamCallback ignores poll replies so the loop does not restart.
    /// </summary>
    private bool Disconnecting;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the Client class.
    /// </summary>
    public Client()
      : this(new ClientArgs()) {
    }

    /// <summary>
    /// Initializes a new instance of the Client class. Configures
    /// the client using the provided arguments and uses the default
    /// HTTP transfer.
    /// </summary>
    /// <param name="clientArgs">The client arguments.</param>
    public Client(ClientArgs clientArgs)
      : base(clientArgs) {
      BoundRecords = new BoundRecords();
      // Falls back to the library's default domain key when the arguments give none.
      DomainKey = clientArgs.DomainKey ?? Constants.DefaultDomainKey;
      // The stream posts to the normal request URL unless a separate stream URL is given.
      StreamRequestUrl = clientArgs.StreamRequestUrl ?? RequestUrl;
      // A missing or non-positive stream timeout is derived from the normal one. For example, a
      // RequestTimeout of 15000 gives 40000, so a poll the server holds open has a longer
      // allowance than ordinary requests.
      StreamRequestTimeout = clientArgs.StreamRequestTimeout > 0 ? clientArgs.StreamRequestTimeout : RequestTimeout + 25000;
      IgnoreBayeuxIntervalAdvice = clientArgs.IgnoreBayeuxIntervalAdvice;
      // Without a supplied token, the current local time in ticks, formatted as text, becomes the
      // token.
      Token = clientArgs.Token ?? DateTime.Now.Ticks.ToString(CultureInfo.CurrentCulture);
      // The stream gets its own transfer, separate from HttpTransfer, so the long poll and
      // ordinary requests use different transfers and timeouts.
      StreamHttpTransfer = clientArgs.StreamHttpTransfer != null ? clientArgs.StreamHttpTransfer : new HttpWebRequestTransfer();

      // Starting Disconnected makes Stream return at once and ProcessQueue hold everything until a
      // handshake succeeds.
      State = ClientState.Disconnected;
      ConnectArgsQueue = new List<ConnectArgs>();
      Counter = 0;

      // An empty host list and a zero interval mean that, until advice arrives, reconnects are
      // scheduled with no delay.
      LastHosts = new string[0];
      LastInterval = 0;

      CustomHandlersLock = new object();
      CustomHandlers = new Dictionary<string, SingleCallback<ReceiveArgs>>();

      StateLock = new object();
      RequestQueue = new Dictionary<string, List<ClientRequest>>();

      BindArgsCacheLock = new object();
      BindArgsCache = new Dictionary<string, BindArgs>();
      SubscribeArgsCacheLock = new object();
      SubscribeArgsCache = new Dictionary<string, SubscribeArgs>();

      ReconnectOrderLock = new object();
      ReconnectOrder = new List<Extensible>();

      InBatch = false;
    }

    /// <summary>
    /// Initializes a new instance of the Client class. Configures the
    /// client to use the specified request URL and uses the default HTTP transfer.
    /// </summary>
    /// <param name="requestUrl">The request URL to use.</param>
    public Client(string requestUrl)
      : this(new ClientArgs(requestUrl)) {
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Sets the method to invoke when messages are received over the
    /// specified channel. This allows per channel handling.
    /// </summary>
    /// <param name="channel">The channel over which messages will be received.</param>
    /// <param name="onReceive">The method to invoke when messages are received.</param>
    public void SetHandler(string channel, SingleCallback<ReceiveArgs> onReceive) {
      // Channels are validated here, but GetHandler and UnsetHandler pass a null channel straight
      // to the dictionary, which throws ArgumentNullException.
      if (channel == null) {
        throw new ArgumentNullException("channel");
      }
      // Only a leading slash is required, so "/news" is accepted and "news" throws.
      if (!channel.StartsWith("/")) {
        throw new ArgumentException("Channels must start with a forward slash (/).");
      }
      lock (CustomHandlersLock) {
        // Indexer assignment replaces any existing handler for the channel. Storing a null handler
        // makes GetHandler return null, so delivery falls through to the subscription's receiver.
        CustomHandlers[channel] = onReceive;
      }
    }

    /// <summary>
    /// Gets the method to invoke when messages are received over the
    /// specified channel.
    /// </summary>
    /// <param name="channel">The channel over which messages will be received.</param>
    /// <returns>The method to invoke when messages are received.</returns>
    public SingleCallback<ReceiveArgs> GetHandler(string channel) {
      // Stays null when the channel has no handler, and StreamCallback reads null as "use the next
      // receiver".
      SingleCallback<ReceiveArgs> onReceive = null;
      lock (CustomHandlersLock) {
        CustomHandlers.TryGetValue(channel, out onReceive);
      }
      return onReceive;
    }

    /// <summary>
    /// Un-sets the method to invoke when messages are received over the
    /// specified channel.
    /// </summary>
    /// <param name="channel">The channel for which to un-set.</param>
    /// <returns>True/false indicating whether or not the method was removed.</returns>
    public bool UnsetHandler(string channel) {
      bool unset = false;
      lock (CustomHandlersLock) {
        // Remove returns false when the channel had no handler, and that value is passed back to
        // the caller.
        unset = CustomHandlers.Remove(channel);
      }
      return unset;
    }

    /// <summary>
    /// Reconnects the stream using the specified settings.
    /// </summary>
    /// <param name="connectArgs">The settings to use for the stream.</param>
    private void ReconnectStream(ConnectArgs connectArgs) {
      // Ignoring advice polls again straight away on the calling thread, with no timer.
      if (IgnoreBayeuxIntervalAdvice) {
        Stream(connectArgs);
        return;
      }
      // Period Infinite makes the timer fire once, after LastInterval milliseconds; an advised
      // interval of 2000 delays the next poll by 2 seconds. The args travel as timer state.
      ReconnectTimer = new Timer(ReconnectStreamCallback, connectArgs, LastInterval, Timeout.Infinite);
    }

    private void ReconnectStreamCallback(object state) {
      if (ReconnectTimer != null) {
        // The one-shot timer is disposed before the next poll is started.
        ReconnectTimer.Dispose();
      }
      Stream((ConnectArgs)state);
    }

    /// <summary>
    /// Starts/maintains the client's stream.
    /// </summary>
    /// <param name="connectArgs">The settings to use for the stream.</param>
    private void Stream(ConnectArgs connectArgs) {
      // This early return is what ends the poll loop once a disconnect succeeds or a rehandshake
      // resets the state.
      if (State == ClientState.Disconnected) {
        return;
      }
      // Send fills in ClientId and the message Id just before sending, so neither is set here.
      ClientRequest request = new ClientRequest {
        Message = new Message {
          Channel = "/meta/connect",
          ConnectionType = BayeuxConnectionType.LongPolling
        },
        Callback = StreamCallback,
        State = connectArgs
      };
      // With the stream flag set, the poll goes to StreamRequestUrl through StreamHttpTransfer
      // with StreamRequestTimeout. It skips RequestQueue entirely, so batching never holds it
      // back.
      Send(request, StreamRequestUrl, false, true);
    }

    private void StreamCallback(ClientResponseArgs responseArgs) {
      // The ConnectArgs given to Connect ride along as request state through every poll, so the
      // same args drive every recovery decision below.
      ConnectArgs connectArgs = (ConnectArgs)responseArgs.State;
      // the server may answer the pending poll before the disconnect's own reply is read
      if (State == ClientState.Disconnected || Disconnecting) {
        return;
      }
      // Error branch: server advice, StayConnected and the presence of responses decide whether to
      // rehandshake, re-poll or give up.
      if (responseArgs.Exception != null) {
        if (responseArgs.Responses != null) {
          // Handshake advice: report a failure that will reconnect, then run a full handshake.
          // Rehandshake marks the args as a reconnect, so the replayed binds and subscribes are
          // flagged as rebinds and resubscribes.
          if (LastReconnect == BayeuxReconnectAdvice.Handshake && LastReconnect.HasValue) {
            RaiseStreamFailure(connectArgs, responseArgs, true);
            Rehandshake(connectArgs);
            return;
          }
          // Retry advice: silently return to Connecting and poll again after the advised interval.
          // No failure handler runs and the client id is kept.
          if (LastReconnect == BayeuxReconnectAdvice.Retry && LastReconnect.HasValue) {
            lock (StateLock) {
              State = ClientState.Connecting;
            }
            ReconnectStream(connectArgs);
            return;
          }
          // With no usable advice, StayConnected alone decides. When it is set, the failure
          // reports willReconnect and a new handshake follows; otherwise RaiseStreamFailure marks
          // the client Disconnected and the loop stops.
          RaiseStreamFailure(connectArgs, responseArgs, connectArgs.StayConnected);
          if (connectArgs.StayConnected) {
            Rehandshake(connectArgs);
            return;
          }
        } else {
          // No server responses came with the error. If StayConnected is set, ClientId is cleared
          // and the same args poll again. With the id cleared, RaiseStreamFailure stays quiet on
          // repeated failures unless RepeatOnStreamFailures is set. For example, with ClientId
          // "abc" the first failure notifies and the next one does not.
          RaiseStreamFailure(connectArgs, responseArgs, connectArgs.StayConnected);
          if (connectArgs.StayConnected) {
            ClientId = null;
            ReconnectStream(connectArgs);
            return;
          }
        }
      } else {
        // A batch holding only a /meta/connect reply has no data to deliver, so the client is just
        // marked Connected and polls again.
        if (responseArgs.Responses.Length == 1 && responseArgs.Responses[0].Channel == "/meta/connect") {
          lock (StateLock) {
            State = ClientState.Connected;
          }
          ReconnectStream(connectArgs);
          return;
        }
        // Any successful poll proves the connection, so State becomes Connected before delivery
        // starts.
        lock (StateLock) {
          State = ClientState.Connected;
        }
        foreach (Message response in responseArgs.Responses) {
          SubscribeArgs subscribeArgs = null;
          lock (SubscribeArgsCacheLock) {
            // Lookup is by exact channel key, taken from the last successful subscribe covering
            // that channel.
            SubscribeArgsCache.TryGetValue(response.Channel, out subscribeArgs);
          }
          SingleCallback<ReceiveArgs> onReceive;
          // Receiver precedence is SetHandler's handler, then the subscription's OnReceive, then
          // OnUnhandledReceive. A message on /a with both a custom handler and a subscription goes
          // only to the custom handler.
          SingleCallback<ReceiveArgs> handler = GetHandler(response.Channel);
          if (handler != null) {
            onReceive = handler;
          }
          else if (subscribeArgs != null && subscribeArgs.OnReceive != null) {
            onReceive = subscribeArgs.OnReceive;
          }
          else
          {
            onReceive = OnUnhandledReceive;
          }
          RaiseDelivery(onReceive, response, responseArgs);
        }
        // The next poll is scheduled only after every message in the reply has been handed to its
        // receiver.
        ReconnectStream(connectArgs);
      }
    }

    private Client Rehandshake(ConnectArgs connectArgs) {
      // Reconnect = true makes success and failure args report IsReconnect, and makes the replay
      // at the next handshake set Rebind and Resubscribe.
      connectArgs.Reconnect = true;
      lock (StateLock) {
        // Forcing Disconnected is required because PerformConnect would otherwise take the
        // already-connected shortcut, or queue the call when the state is Connecting, instead of
        // sending a handshake.
        State = ClientState.Disconnected;
      }
      Connect(connectArgs);
      return this;
    }

    /// <summary>
    /// Reconnects using the arguments from the client's most recent 
    /// call to <see cref="Connect"/>.
    /// </summary>
    /// <returns>The current client instance.</returns>
    public Client Reconnect() {
      // Reuses the args of the most recent Connect call, including its handlers and StayConnected
      // setting.
      return Reconnect(LastConnectArgs);
    }

    /// <summary>
    /// Reconnects using the specified arguments.
    /// </summary>
    /// <param name="connectArgs">The arguments to use for reconnection.</param>
    /// <returns>The current client instance.</returns>
    public Client Reconnect(ConnectArgs connectArgs) {
      lock (StateLock) {
        // Only acts from Disconnected: an active or in-progress connection is left alone.
        if (State == ClientState.Connected || State == ClientState.Connecting) {
          return this;
        }
        State = ClientState.Connecting;
      }
      // Resumes polling with the current ClientId and sends no new handshake, so server-side state
      // is not replayed.
      Stream(connectArgs);
      return this;
    }

    /// <summary>
    /// Connects to the server using default arguments.
    /// </summary>
    /// <returns>The current client instance.</returns>
    public Client Connect() {
      // A fresh default ConnectArgs has no handlers and its own default StayConnected and
      // Synchronous settings.
      return Connect(new ConnectArgs());
    }

    /// <summary>
    /// Connects to the server using the specified arguments.
    /// </summary>
    /// <param name="connectArgs">The arguments to use for connecting.</param>
    /// <returns>The current client instance.</returns>
    public Client Connect(ConnectArgs connectArgs) {
      PerformConnect(connectArgs);
      return this;
    }

    private void PerformConnect(ConnectArgs connectArgs) {
      // Recorded before the before event runs, so even a cancelled Connect becomes the target of a
      // later parameterless Reconnect.
      LastConnectArgs = connectArgs;

      if (RaiseBeforeEvent(OnBeforeConnect, new BeforeConnectArgs { MethodArgs = connectArgs })) {

        // Only a non-null receiver replaces the current one; a later Connect without one keeps the
        // earlier fallback.
        if (connectArgs.OnUnhandledReceive != null) {
          OnUnhandledReceive = connectArgs.OnUnhandledReceive;
        }

        // If already connected, raise the success events (after event can cancel and retain proper state however)
        if (State == ClientState.Connected) {
          // No request is sent here. A response is built from the current ClientId, the call's
          // extensions and the current UTC time, with latency 0, and the usual after event and
          // handlers run on it.
          ClientResponseArgs responseArgs = new ClientResponseArgs {
            Response = new Message {
              ClientId = ClientId,
              Extensions = connectArgs.Extensions,
              Timestamp = DateTime.UtcNow
            },
            Latency = 0
          };
          // An after handler that sets Cancel suppresses this call's success and complete handlers
          // but leaves the connection untouched.
          if (RaiseAfterEvent(OnAfterConnect, new AfterConnectArgs { MethodArgs = connectArgs }, responseArgs)) {
            RaiseConnectSuccess(connectArgs, responseArgs);
            RaiseConnectComplete(connectArgs, responseArgs);
          }
          return;
        }
        // Determine if already connecting. If so, queue to connect when finished.
        lock (StateLock) {
          // A second Connect while a handshake is in flight is parked. It completes with the first
          // handshake's response if that succeeds.
          if (State == ClientState.Connecting) {
            ConnectArgsQueue.Add(connectArgs);
            return;
          }
          // Setting Connecting inside the same lock as the check ensures only one caller goes on
          // to send a handshake.
          State = ClientState.Connecting;
        }

        bool synchronous = CheckSynchronous(connectArgs.Synchronous);
        // A per-call proxy wins over the client-wide ConnectProxyUrl. When both are null, Send
        // falls back to RequestUrl.
        string proxyUrl = connectArgs.ProxyUrl ?? ConnectProxyUrl;

        // The handshake offers long polling as its only connection type, which is the only
        // transport Stream uses.
        ClientRequest request = new ClientRequest {
          Message = new Message {
            Channel = "/meta/handshake",
            Version = Version,
            MinimumVersion = MinimumVersion,
            SupportedConnectionTypes = new[] { BayeuxConnectionType.LongPolling },
            Extensions = connectArgs.Extensions
          },
          Callback = PerformConnectCallback,
          State = connectArgs
        };

        // Sent directly instead of through the queue, because ProcessQueue sends nothing until
        // State is Connected.
        Send(request, proxyUrl, synchronous, false);
      }
    }

    private void PerformConnectCallback(ClientResponseArgs responseArgs) {
      ConnectArgs connectArgs = (ConnectArgs)responseArgs.State;
      // A cancelling after handler skips everything below, including the state change and the
      // start of the stream.
      if (RaiseAfterEvent(OnAfterConnect, new AfterConnectArgs { MethodArgs = connectArgs }, responseArgs)) {
        if (responseArgs.Exception != null) {
          lock (StateLock) {
            State = ClientState.Disconnected;
          }
          // The caller passes false, so a rehandshake happens only if the failure handler sets
          // Reconnect to true on the args it receives.
          bool reconnect = RaiseConnectFailure(connectArgs, responseArgs, false);
          RaiseConnectComplete(connectArgs, responseArgs);
          if (reconnect) {
            Rehandshake(connectArgs);
          }
        } else {
          // Must be set before the replay and queue flush below, because Send stamps each outgoing
          // message with the ClientId current at send time.
          ClientId = responseArgs.Response.ClientId;

          // False on a first connect and true after Rehandshake. While true, the bind and
          // subscribe callbacks skip adding the args to ReconnectOrder again, so the list gains no
          // duplicates.
          bool rebind = connectArgs.Reconnect;
          bool resubscribe = connectArgs.Reconnect;

          lock (ReconnectOrderLock) {
            // The replay runs while State is still Connecting, so each Bind and Subscribe only
            // lands in RequestQueue. The ProcessQueue call further down sends them once Connected
            // is set. Bind validation can throw from inside this loop.
            foreach (Extensible extensible in ReconnectOrder) {
              BindArgs bindArgs = extensible as BindArgs;
              if (bindArgs != null) {
                bindArgs.Rebind = rebind;
                Bind(bindArgs);
              } else {
                SubscribeArgs subscribeArgs = extensible as SubscribeArgs;
                if (subscribeArgs != null) {
                  subscribeArgs.Resubscribe = resubscribe;
                  Subscribe(subscribeArgs);
                }
              }
            }
          }

          List<ConnectArgs> connectArgsQueue;
          lock (StateLock) {
            // Setting Connected and swapping the queue together means any Connect arriving
            // afterwards takes the already-connected path and cannot be stranded in the old list.
            State = ClientState.Connected;
            connectArgsQueue = ConnectArgsQueue;
            ConnectArgsQueue = new List<ConnectArgs>();
          }

          RaiseConnectSuccess(connectArgs, responseArgs);
          RaiseConnectComplete(connectArgs, responseArgs);

          foreach (ConnectArgs cachedConnectArgs in connectArgsQueue) {
            // Each parked Connect gets its own after event and handlers, all built from the one
            // handshake response.
            if (RaiseAfterEvent(OnAfterConnect, new AfterConnectArgs { MethodArgs = cachedConnectArgs }, responseArgs)) {
              RaiseConnectSuccess(cachedConnectArgs, responseArgs);
              RaiseConnectComplete(cachedConnectArgs, responseArgs);
            }
          }

          // Flushes everything queued while connecting, including the replayed binds and
          // subscribes, before the first poll starts.
          ProcessQueue();

          // The poll loop starts with the args of the Connect that actually sent the handshake.
          Stream(connectArgs);
        }
      }
    }

    /// <summary>
    /// Disconnects from the server using default arguments.
    /// </summary>
    /// <returns>The current client instance.</returns>
    public Client Disconnect() {
      // A default DisconnectArgs has no handlers, so success or failure can only be observed
      // through the static events.
      return Disconnect(new DisconnectArgs());
    }

    /// <summary>
    /// Disconnects from the server using the specified arguments.
    /// </summary>
    /// <param name="disconnectArgs">The arguments to use for disconnecting.</param>
    /// <returns>The current client instance.</returns>
    public Client Disconnect(DisconnectArgs disconnectArgs) {
      PerformDisconnect(disconnectArgs);
      return this;
    }

    private void PerformDisconnect(DisconnectArgs disconnectArgs) {
      if (RaiseBeforeEvent(OnBeforeDisconnect, new BeforeDisconnectArgs { MethodArgs = disconnectArgs })) {
        // Set before the request is queued, so a poll reply that arrives before the disconnect
        // reply is ignored and cannot schedule another poll.
        Disconnecting = true;
        bool synchronous = CheckSynchronous(disconnectArgs.Synchronous);
        string proxyUrl = disconnectArgs.ProxyUrl ?? DisconnectProxyUrl;

        ClientRequest request = new ClientRequest {
          Message = new Message {
            Channel = "/meta/disconnect",
            Extensions = disconnectArgs.Extensions
          },
          Callback = PerformDisconnectCallback,
          State = disconnectArgs
        };

        // The disconnect goes through the queue like any other operation. If the client is not
        // Connected or a batch is open, it waits there.
        AddToQueue(request, proxyUrl, synchronous);
        ProcessQueue();
      }
    }

    private void PerformDisconnectCallback(ClientResponseArgs responseArgs) {
      DisconnectArgs disconnectArgs = (DisconnectArgs)responseArgs.State;
      if (RaiseAfterEvent(OnAfterDisconnect, new AfterDisconnectArgs { MethodArgs = disconnectArgs }, responseArgs)) {
        if (responseArgs.Exception != null) {
          // On failure the state stays as it was and Disconnecting is cleared, so poll replies are
          // handled again.
          Disconnecting = false;
          RaiseDisconnectFailure(disconnectArgs, responseArgs);
          RaiseDisconnectComplete(disconnectArgs, responseArgs);
        } else {
          lock (StateLock) {
            // Disconnected makes the next Stream call return, which ends the poll loop.
            State = ClientState.Disconnected;
            Disconnecting = false;
          }
          lock (BindArgsCacheLock) {
            // Clearing the caches and ReconnectOrder means a later Connect starts with nothing to
            // replay.
            BindArgsCache.Clear();
          }
          lock (SubscribeArgsCacheLock) {
            SubscribeArgsCache.Clear();
          }
          lock (ReconnectOrderLock) {
            ReconnectOrder.Clear();
          }
          RaiseDisconnectSuccess(disconnectArgs, responseArgs);
          RaiseDisconnectComplete(disconnectArgs, responseArgs);
        }
      }
    }

    /// <summary>
    /// Binds records.
    /// </summary>
    /// <param name="bindArgs">The arguments to use for the bind.</param>
    /// <returns>The current client instance.</returns>
    public Client Bind(BindArgs bindArgs) {
      // Validation throws ArgumentException before any event is raised, so nothing is queued for
      // empty or incomplete records.
      if (bindArgs.Records == null || bindArgs.Records.Length == 0) {
        throw new ArgumentException("Please specify the record(s) to bind.");
      }
      foreach (Record record in bindArgs.Records) {
        if (record.Key == null) {
          throw new ArgumentException("Each record must specify a key.");
        }
        if (record.ValueJson == null) {
          throw new ArgumentException("Each record must specify a value in JSON format.");
        }
      }
      PerformBind(bindArgs);
      return this;
    }

    private void PerformBind(BindArgs bindArgs) {
      if (RaiseBeforeEvent(OnBeforeBind, new BeforeBindArgs { MethodArgs = bindArgs })) {
        bool synchronous = CheckSynchronous(bindArgs.Synchronous);
        string proxyUrl = bindArgs.ProxyUrl ?? BindProxyUrl;

        // Copying the records into a new list means later changes to the args' array do not alter
        // this message.
        ClientRequest request = new ClientRequest {
          Message = new Message {
            Channel = "/meta/bind",
            Binding = new List<Record>(bindArgs.Records),
            Extensions = bindArgs.Extensions
          },
          Callback = PerformBindCallback,
          State = bindArgs
        };

        // Sent at once if connected and not batching; otherwise it waits in the queue under its
        // URL and synchronous flag.
        AddToQueue(request, proxyUrl, synchronous);
        ProcessQueue();
      }
    }

    private void PerformBindCallback(ClientResponseArgs responseArgs) {
      BindArgs bindArgs = (BindArgs)responseArgs.State;
      if (RaiseAfterEvent(OnAfterBind, new AfterBindArgs { MethodArgs = bindArgs }, responseArgs)) {
        if (responseArgs.Exception != null) {
          RaiseBindFailure(bindArgs, responseArgs);
          RaiseBindComplete(bindArgs, responseArgs);
        }
        else {
          // Caches and handlers work from the bindings the server confirmed, not from the records
          // that were requested.
          List<Record> records = responseArgs.Response.Binding;
          foreach (Record record in records) {
            lock (BindArgsCacheLock) {
              // Indexer assignment means a later bind of the same key points that key at the newer
              // BindArgs.
              BindArgsCache[record.Key] = bindArgs;
            }
          }
          // Only a first-time bind is recorded for replay; replays carry Rebind = true and are
          // already in the list.
          if (!bindArgs.Rebind) {
            lock (ReconnectOrderLock) {
              ReconnectOrder.Add(bindArgs);
            }
          }
          lock (BindArgsCacheLock) {
            foreach (Record record in records) {
              // BoundRecords shares BindArgsCacheLock with the cache, so GetBoundRecords never
              // sees one updated without the other.
              BoundRecords[record.Key] = record;
            }
          }
          RaiseBindSuccess(bindArgs, responseArgs);
          RaiseBindComplete(bindArgs, responseArgs);
        }
      }
    }

    /// <summary>
    /// Unbinds records.
    /// </summary>
    /// <param name="unbindArgs">The arguments to use for the unbind.</param>
    /// <returns>The current client instance.</returns>
    public Client Unbind(UnbindArgs unbindArgs) {
      if (unbindArgs.Records == null || unbindArgs.Records.Length == 0) {
        throw new ArgumentException("Please specify the record(s) to unbind.");
      }
      foreach (Record record in unbindArgs.Records) {
        if (record.Key == null) {
          throw new ArgumentException("Each record must specify a key.");
        }
      }
      PerformUnbind(unbindArgs);
      return this;
    }

    private void PerformUnbind(UnbindArgs unbindArgs) {
      if (RaiseBeforeEvent(OnBeforeUnbind, new BeforeUnbindArgs { MethodArgs = unbindArgs })) {
        bool synchronous = CheckSynchronous(unbindArgs.Synchronous);
        string proxyUrl = unbindArgs.ProxyUrl ?? UnbindProxyUrl;

        ClientRequest request = new ClientRequest {
          Message = new Message {
            Channel = "/meta/unbind",
            Binding = new List<Record>(unbindArgs.Records),
            Extensions = unbindArgs.Extensions
          },
          Callback = PerformUnbindCallback,
          State = unbindArgs
        };

        AddToQueue(request, proxyUrl, synchronous);
        ProcessQueue();
      }
    }

    private void PerformUnbindCallback(ClientResponseArgs responseArgs) {
      UnbindArgs unbindArgs = (UnbindArgs)responseArgs.State;
      if (RaiseAfterEvent(OnAfterUnbind, new AfterUnbindArgs { MethodArgs = unbindArgs }, responseArgs)) {
        if (responseArgs.Exception != null) {
          RaiseUnbindFailure(unbindArgs, responseArgs);
          RaiseUnbindComplete(unbindArgs, responseArgs);
        }
        else {
          // As with bind, the server's confirmed list drives cleanup rather than the requested
          // records.
          List<Record> records = responseArgs.Response.Binding;
          foreach (Record record in records) {
            lock (BindArgsCacheLock) {
              BindArgs cachedBindArgs = null;
              // A key never bound through this client has no cached args and only affects
              // BoundRecords below.
              BindArgsCache.TryGetValue(record.Key, out cachedBindArgs);
              if (cachedBindArgs != null) {
                List<Record> cachedRecords = new List<Record>(cachedBindArgs.Records);
                // The key is stripped from the cached BindArgs so a later replay does not bind it
                // again. Decrementing i after RemoveAt rechecks the element that slid into place;
                // records [a, b, a] minus a leave [b].
                for (int i = 0; i < cachedRecords.Count; i++) {
                  if (cachedRecords[i].Key == record.Key) {
                    cachedRecords.RemoveAt(i);
                    i--;
                  }
                }
                cachedBindArgs.Records = cachedRecords.ToArray();
                BindArgsCache.Remove(record.Key);
                // The args leave ReconnectOrder only once none of their keys remain. If args bound
                // x and y, unbinding x keeps them for y; unbinding y as well removes them.
                if (!BindArgsCache.ContainsValue(cachedBindArgs)) {
                  lock (ReconnectOrderLock) {
                    ReconnectOrder.Remove(cachedBindArgs);
                  }
                }
              }
            }
          }
          lock (BindArgsCacheLock) {
            foreach (Record record in records) {
              // Removes the record from the bound-record map under the same lock the getters use.
              BoundRecords.Remove(record.Key);
            }
          }
          RaiseUnbindSuccess(unbindArgs, responseArgs);
          RaiseUnbindComplete(unbindArgs, responseArgs);
        }
      }
    }

    /// <summary>
    /// Subscribes to channels.
    /// </summary>
    /// <param name="subscribeArgs">The arguments to use for the subscribe.</param>
    /// <returns>The current client instance.</returns>
    public Client Subscribe(SubscribeArgs subscribeArgs) {
      // Only emptiness is checked here; channel names are not checked for a leading slash.
      if (subscribeArgs.Channels == null || subscribeArgs.Channels.Length == 0) {
        throw new ArgumentException("Please specify the channel(s) to subscribe.");
      }
      PerformSubscribe(subscribeArgs);
      return this;
    }

    private void PerformSubscribe(SubscribeArgs subscribeArgs) {
      if (RaiseBeforeEvent(OnBeforeSubscribe, new BeforeSubscribeArgs { MethodArgs = subscribeArgs })) {
        bool synchronous = CheckSynchronous(subscribeArgs.Synchronous);
        string proxyUrl = subscribeArgs.ProxyUrl ?? SubscribeProxyUrl;

        // The channel array is copied into the message, so later changes to the args do not alter
        // the queued request.
        ClientRequest request = new ClientRequest {
          Message = new Message {
            Channel = "/meta/subscribe",
            Subscription = new List<string>(subscribeArgs.Channels),
            Extensions = subscribeArgs.Extensions
          },
          Callback = PerformSubscribeCallback,
          State = subscribeArgs
        };

        AddToQueue(request, proxyUrl, synchronous);
        ProcessQueue();
      }
    }

    private void PerformSubscribeCallback(ClientResponseArgs responseArgs) {
      SubscribeArgs subscribeArgs = (SubscribeArgs)responseArgs.State;
      if (RaiseAfterEvent(OnAfterSubscribe, new AfterSubscribeArgs { MethodArgs = subscribeArgs }, responseArgs)) {
        if (responseArgs.Exception != null) {
          RaiseSubscribeFailure(subscribeArgs, responseArgs);
          RaiseSubscribeComplete(subscribeArgs, responseArgs);
        }
        else {
          // Only channels the server confirmed are cached, so GetSubscribedChannels reflects
          // confirmed state.
          List<string> channels = responseArgs.Response.Subscription;
          foreach (string channel in channels) {
            lock (SubscribeArgsCacheLock) {
              // The latest successful subscribe for a channel decides which OnReceive gets its
              // messages.
              SubscribeArgsCache[channel] = subscribeArgs;
            }
          }
          // Replayed subscriptions carry Resubscribe = true and are not added to ReconnectOrder
          // again.
          if (!subscribeArgs.Resubscribe) {
            lock (ReconnectOrderLock) {
              ReconnectOrder.Add(subscribeArgs);
            }
          }
          RaiseSubscribeSuccess(subscribeArgs, responseArgs);
          RaiseSubscribeComplete(subscribeArgs, responseArgs);
        }
      }
    }

    /// <summary>
    /// Unsubscribes from channels.
    /// </summary>
    /// <param name="unsubscribeArgs">The arguments to use for the unsubscribe.</param>
    /// <returns>The current client instance.</returns>
    public Client Unsubscribe(UnsubscribeArgs unsubscribeArgs) {
      if (unsubscribeArgs.Channels == null || unsubscribeArgs.Channels.Length == 0) {
        throw new ArgumentException("Please specify the channel(s) to unsubscribe.");
      }
      PerformUnsubscribe(unsubscribeArgs);
      return this;
    }

    private void PerformUnsubscribe(UnsubscribeArgs unsubscribeArgs) {
      if (RaiseBeforeEvent(OnBeforeUnsubscribe, new BeforeUnsubscribeArgs { MethodArgs = unsubscribeArgs })) {
        bool synchronous = CheckSynchronous(unsubscribeArgs.Synchronous);
        string proxyUrl = unsubscribeArgs.ProxyUrl ?? UnsubscribeProxyUrl;

        ClientRequest request = new ClientRequest {
          Message = new Message {
            Channel = "/meta/unsubscribe",
            Subscription = new List<string>(unsubscribeArgs.Channels),
            Extensions = unsubscribeArgs.Extensions
          },
          Callback = PerformUnsubscribeCallback,
          State = unsubscribeArgs
        };

        AddToQueue(request, proxyUrl, synchronous);
        ProcessQueue();
      }
    }

    private void PerformUnsubscribeCallback(ClientResponseArgs responseArgs) {
      UnsubscribeArgs unsubscribeArgs = (UnsubscribeArgs)responseArgs.State;
      if (RaiseAfterEvent(OnAfterUnsubscribe, new AfterUnsubscribeArgs { MethodArgs = unsubscribeArgs }, responseArgs)) {
        if (responseArgs.Exception != null) {
          RaiseUnsubscribeFailure(unsubscribeArgs, responseArgs);
          RaiseUnsubscribeComplete(unsubscribeArgs, responseArgs);
        }
        else {
          List<string> channels = responseArgs.Response.Subscription;
          foreach (string channel in channels) {
            lock (SubscribeArgsCacheLock) {
              SubscribeArgs cachedSubscribeArgs = null;
              SubscribeArgsCache.TryGetValue(channel, out cachedSubscribeArgs);
              if (cachedSubscribeArgs != null) {
                List<string> cachedChannels = new List<string>(cachedSubscribeArgs.Channels);
                // The unsubscribed channel is dropped from the cached SubscribeArgs so a replay
                // after the next handshake does not resubscribe it.
                cachedChannels.Remove(channel);
                cachedSubscribeArgs.Channels = cachedChannels.ToArray();
                SubscribeArgsCache.Remove(channel);
                // The args leave ReconnectOrder only when no other channel still maps to them, the
                // same rule unbind follows.
                if (!SubscribeArgsCache.ContainsValue(cachedSubscribeArgs)) {
                  lock (ReconnectOrderLock) {
                    ReconnectOrder.Remove(cachedSubscribeArgs);
                  }
                }
              }
            }
          }
          RaiseUnsubscribeSuccess(unsubscribeArgs, responseArgs);
          RaiseUnsubscribeComplete(unsubscribeArgs, responseArgs);
        }
      }
    }

    /// <summary>
    /// Publishes data to a channel.
    /// </summary>
    /// <param name="publishArgs">The arguments to use for the publish.</param>
    /// <returns>The current client instance.</returns>
    public Client Publish(PublishArgs publishArgs) {
      // Both checks use IsNullOrEmpty, so an empty string is rejected the same way as null.
      if (String.IsNullOrEmpty(publishArgs.Channel)) {
        throw new ArgumentException("Please specify the channel to which the data should be published.");
      }
      if (String.IsNullOrEmpty(publishArgs.DataJson)) {
        throw new ArgumentException("Please specify the data to publish.");
      }
      PerformPublish(publishArgs);
      return this;
    }

    private void PerformPublish(PublishArgs publishArgs) {
      if (RaiseBeforeEvent(OnBeforePublish, new BeforePublishArgs { MethodArgs = publishArgs })) {
        bool synchronous = CheckSynchronous(publishArgs.Synchronous);
        string proxyUrl = publishArgs.ProxyUrl ?? PublishProxyUrl;

        // Unlike the other operations, the message goes to the target channel itself rather than a
        // /meta channel.
        ClientRequest request = new ClientRequest {
          Message = new Message {
            Channel = publishArgs.Channel,
            DataJson = publishArgs.DataJson,
            Extensions = publishArgs.Extensions
          },
          Callback = PerformPublishCallback,
          State = publishArgs
        };

        AddToQueue(request, proxyUrl, synchronous);
        ProcessQueue();
      }
    }

    private void PerformPublishCallback(ClientResponseArgs responseArgs) {
      PublishArgs publishArgs = (PublishArgs)responseArgs.State;
      if (RaiseAfterEvent(OnAfterPublish, new AfterPublishArgs { MethodArgs = publishArgs }, responseArgs)) {
        if (responseArgs.Exception != null) {
          RaisePublishFailure(publishArgs, responseArgs);
          RaisePublishComplete(publishArgs, responseArgs);
        }
        else {
          // The success args echo the channel and data from the server's reply, not from the
          // publish arguments.
          RaisePublishSuccess(publishArgs, responseArgs);
          RaisePublishComplete(publishArgs, responseArgs);
        }
      }
    }

    /// <summary>
    /// Sends a request to a URL. The request can be sent using the normal
    /// transfer, or since streaming is long-polling it can be sent over
    /// the stream transfer.
    /// </summary>
    /// <param name="request">The request to send.</param>
    /// <param name="url">The URL to which to send it to.</param>
    /// <param name="synchronous">Whether or not the request should be synchronous.</param>
    /// <param name="stream">True to send request using the stream transfer.</param>
    private void Send(ClientRequest request, string url, bool synchronous, bool stream) {
      // Wraps the single request so the poll and the handshake follow the same path as queued
      // batches.
      Send(new[] { request }, url, synchronous, stream);
    }

    /// <summary>
    /// Sends multiple requests to a URL. The requests can be sent using the normal
    /// transfer, or since streaming is long-polling it can be sent over
    /// the stream transfer.
    /// </summary>
    /// <param name="requests">The requests to send.</param>
    /// <param name="url">The URL to which to send it to.</param>
    /// <param name="synchronous">Whether or not the requests should be synchronous.</param>
    /// <param name="stream">True to send requests using the stream transfer.</param>
    private void Send(ClientRequest[] requests, string url, bool synchronous, bool stream) {
      // Maps each outgoing message id to its request, so SendCallback can route each reply to the
      // right callback.
      Dictionary<string, ClientRequest> requestMapping = new Dictionary<string, ClientRequest>();
      List<BayeuxMessage> messages = new List<BayeuxMessage>();
      foreach (ClientRequest request in requests) {
        // The client id is stamped at send time, so requests that waited in the queue carry the id
        // from the latest handshake.
        request.Message.ClientId = ClientId;
        // Interlocked keeps ids unique across threads. Three requests sent while Counter is 4 get
        // ids "5", "6" and "7".
        request.Message.Id = (Interlocked.Increment(ref Counter)).ToString(CultureInfo.CurrentCulture);
        messages.Add(Message.ToBayeux(request.Message));
        requestMapping[request.Message.Id] = request;
      }
      // Null or empty URLs fall back to RequestUrl here. AddToQueue has already replaced null, so
      // this mainly catches empty strings and direct stream sends.
      if (string.IsNullOrEmpty(url)) {
        url = RequestUrl;
      }
      url = AbsolutizeUrl(url).ToString();
      // Domain key, token and source are appended as query parameters to every request, stream
      // polls included.
      url = AddQueryToUrl(url, "key", DomainKey);
      url = AddQueryToUrl(url, "token", Token);
      url = AddQueryToUrl(url, "src", Source);
      // The stream flag picks both the transfer and the timeout, so a long poll never uses the
      // shorter normal timeout.
      HttpTransfer httpTransfer = stream ? StreamHttpTransfer : HttpTransfer;
      int requestTimeout = stream ? StreamRequestTimeout : RequestTimeout;
      // All messages are serialized into one JSON body. The request list and the id map travel as
      // state so SendCallback can fan out the replies.
      SendContentArgs sendArgs = new SendContentArgs {
        Sender = this,
        Retries = Retries,
        Referrer = DomainName,
        Synchronous = synchronous,
        Url = url,
        WriteContent = BayeuxMessage.ToJsonMultiple(messages.ToArray()),
        WriteContentType = "application/json",
        Timeout = requestTimeout,
        Callback = SendCallback,
        OnRequestCreated = OnRequestCreated,
        State = new ClientSendState {
          Requests = requests,
          RequestMapping = requestMapping,
          Stream = stream
        }
      };
      if (stream) {
        LastStreamSendArgs = sendArgs;
      }
      httpTransfer.SendContentInternal(sendArgs);
    }

    private void SendCallback(ReceiveContentArgs args) {
      ClientSendState state = (ClientSendState)args.State;
      // A transport error fails every request in the batch with the same exception. Response is
      // null, so the getters fall back to the call's own extensions and the current ClientId.
      if (args.Exception != null) {
        foreach (ClientRequest request in state.Requests) {
          request.Callback(new ClientResponseArgs {
            State = request.State,
            SendArgs = args.SendArgs,
            Exception = args.Exception
          });
        }
        return;
      }
      BayeuxMessage[] messages = BayeuxMessage.FromJsonMultiple(args.ReadContent);
      // An empty or unparseable body gives every request a ClientException with the
      // invalid-response message.
      if (messages == null || messages.Length == 0) {
        foreach (ClientRequest request in state.Requests) {
          request.Callback(new ClientResponseArgs {
            Exception = new ClientException(InvalidResponseMessage),
            Latency = args.Latency,
            State = request.State,
            SendArgs = args.SendArgs
          });
        }
        return;
      }
      List<BayeuxMessage> generalMessages = new List<BayeuxMessage>();
      foreach (BayeuxMessage message in messages) {
        BayeuxAdvice advice = message.Advice;
        if (advice != null) {
          // Advice is read from every message. The long-polling section is applied after the
          // general one, so it wins: a general interval of 0 and a long-polling interval of 1000
          // leave LastInterval at 1000.
          ProcessAdvice(advice);
          BayeuxBaseAdvice longPollingAdvice = advice.LongPolling;
          if (longPollingAdvice != null) {
            ProcessAdvice(longPollingAdvice);
          }
        }
        // In an ordinary batch, every message is a reply matched by id. On the stream, only the
        // /meta/connect reply is matched; all other messages are channel data gathered below.
        if (!state.Stream || message.Channel == "/meta/connect") { // Is not stream or is connect message.
          if (!string.IsNullOrEmpty(message.Id)) {
            ClientRequest request = null;
            if (state.RequestMapping.TryGetValue(message.Id, out request)) {
              request.Callback(new ClientResponseArgs {
                Response = Message.FromBayeux(message),
                Latency = args.Latency,
                State = request.State,
                Exception = !message.Successful.HasValue || !message.Successful.Value ? new ClientException(message.Error) : null,
                SendArgs = args.SendArgs
              });
            } else {
              // A reply whose id matches no request in this batch, or that has no id, is raised as
              // a ClientException with the server's error rather than handed to any callback.
              throw new ClientException(message.Error);
            }
          } else {
            throw new ClientException(message.Error);
          }
        } else {
          generalMessages.Add(message);
        }
      }
      if (generalMessages.Count > 0) {
        // Data messages all go in one call to the first request's callback. A stream send carries
        // a single request, so that callback is StreamCallback.
        state.Requests[0].Callback(new ClientResponseArgs {
          Responses = Message.FromBayeuxMultiple(generalMessages.ToArray()),
          Latency = args.Latency,
          State = state.Requests[0].State,
          SendArgs = args.SendArgs
        });
      }
    }

    /// <summary>
    /// Process a Bayeux server advice.
    /// </summary>
    /// <param name="advice">Advice provided by the server.</param>
    private void ProcessAdvice(BayeuxBaseAdvice advice) {
      // Each field is replaced only when present, so advice that omits a value keeps the previous
      // one.
      if (advice.Hosts != null) {
        LastHosts = advice.Hosts;
      }
      if (advice.Interval.HasValue) {
        LastInterval = advice.Interval.Value;
      }
      if (advice.Reconnect.HasValue) {
        LastReconnect = advice.Reconnect;
      }
    }

    /// <summary>
    /// Starts a batch. After invoking this method, all calls to <see cref="Bind"/>,
    /// <see cref="Unbind"/>, <see cref="Subscribe"/>, <see cref="Unsubscribe"/>,
    /// and <see cref="Publish"/> will be queued. To send the queue of calls, invoke
    /// <see cref="EndBatch"/>.
    /// </summary>
    /// <returns>The current client instance.</returns>
    public Client StartBatch() {
      // Only sets the flag. Requests made afterwards pile up in RequestQueue, grouped by URL and
      // synchronous flag, until EndBatch.
      InBatch = true;
      return this;
    }

    /// <summary>
    /// Ends a batch that was started by <see cref="StartBatch"/> and sends any queued
    /// calls to <see cref="Bind"/>, <see cref="Unbind"/>, <see cref="Subscribe"/>,
    /// <see cref="Unsubscribe"/>, and <see cref="Publish"/>.
    /// </summary>
    /// <returns>The current client instance.</returns>
    public Client EndBatch() {
      InBatch = false;
      // Flushes only if connected; otherwise the batched requests wait until the handshake
      // callback runs ProcessQueue.
      ProcessQueue();
      return this;
    }

    /// <summary>
    /// Adds a client request to the processing queue. The queue can hold
    /// multiple requests as long as the URLs are different.
    /// </summary>
    /// <param name="request">The request to add to the queue.</param>
    /// <param name="url">The URL to which to send the request.</param>
    /// <param name="synchronous">Whether the request should be synchronous.</param>
    private void AddToQueue(ClientRequest request, string url, bool synchronous) {
      // Only null is replaced here; an empty URL stays empty in the key and is resolved later in
      // Send.
      url = url ?? RequestUrl;
      // The first character encodes the synchronous flag and the rest is the URL, so a synchronous
      // request to "/sync" is filed under "1/sync".
      string queueKey = string.Format("{0}{1}", synchronous ? "1" : "0", url);
      lock (StateLock) {
        if (!RequestQueue.ContainsKey(queueKey)) {
          RequestQueue[queueKey] = new List<ClientRequest>();
        }
        RequestQueue[queueKey].Add(request);
      }
    }

    /// <summary>
    /// Processes the current queued requests.
    /// </summary>
    private void ProcessQueue() {
      Dictionary<string, List<ClientRequest>> processQueue;
      lock (StateLock) {
        // Nothing is sent until the handshake has succeeded and no batch is open; requests simply
        // stay queued.
        if (State != ClientState.Connected || InBatch) {
          return;
        }
        // The whole dictionary is swapped under the lock. New requests go into a fresh queue while
        // this snapshot is sent outside the lock.
        processQueue = RequestQueue;
        RequestQueue = new Dictionary<string, List<ClientRequest>>();
      }
      foreach (string processQueueKey in processQueue.Keys) {
        // The key is decoded back into flag and URL, and one Send goes out per key. Three
        // publishes to the same URL in one batch therefore share a single HTTP body.
        bool synchronous = processQueueKey.Substring(0, 1) == "1";
        string url = processQueueKey.Substring(1);
        Send(processQueue[processQueueKey].ToArray(), url, synchronous, false);
      }
    }

    private void RaiseDelivery(SingleCallback<ReceiveArgs> onReceive, Message response, ClientResponseArgs responseArgs) {
      // When no receiver was found at any level, the message is dropped without notice.
      if (onReceive != null) {
        onReceive(new ReceiveArgs {
          Channel = response.Channel,
          DataJson = response.DataJson,
          Latency = responseArgs.Latency,
          Extensions = response.Extensions,
          Timestamp = GetTimestamp(response),
          ClientId = GetClientId(response),
          Client = this
        });
      }
    }

    private void RaiseStreamFailure(ConnectArgs connectArgs, ClientResponseArgs responseArgs, bool willReconnect) {
      // When the check fails, neither the state change nor the handler runs, so the state stays as
      // it was.
      if (!String.IsNullOrEmpty(ClientId) || connectArgs.RepeatOnStreamFailures) { // Only run if not already failed previously, unless retries is on.
        lock (StateLock) {
          if (willReconnect) {
            // willReconnect picks between Connecting, while recovery is under way, and
            // Disconnected, when the loop ends.
            State = ClientState.Connecting;
          } else {
            State = ClientState.Disconnected;
          }
        }
        if (connectArgs.OnStreamFailure != null) {
          connectArgs.OnStreamFailure(new StreamFailureArgs {
            Exception = responseArgs.Exception,
            Latency = responseArgs.Latency,
            Extensions = GetExtensions(responseArgs.Response, connectArgs),
            WillReconnect = willReconnect,
            Timestamp = GetTimestamp(responseArgs.Response),
            ClientId = GetClientId(responseArgs.Response),
            Client = this
          });
        }
      }
    }

    private bool RaiseConnectFailure(ConnectArgs connectArgs, ClientResponseArgs responseArgs, bool reconnect) {
      // Without a handler, the reconnect value passed in is returned unchanged.
      if (connectArgs.OnFailure != null) {
        ConnectFailureArgs args = new ConnectFailureArgs {
          Exception = responseArgs.Exception,
          Latency = responseArgs.Latency,
          Extensions = GetExtensions(responseArgs.Response, connectArgs),
          Reconnect = reconnect,
          IsReconnect = connectArgs.Reconnect,
          Timestamp = GetTimestamp(responseArgs.Response),
          ClientId = GetClientId(responseArgs.Response),
          Client = this
        };
        connectArgs.OnFailure(args);
        // The handler may change Reconnect on the args it receives, and that decision is returned
        // to the caller.
        reconnect = args.Reconnect;
      }
      return reconnect;
    }

    private void RaiseConnectSuccess(ConnectArgs connectArgs, ClientResponseArgs responseArgs) {
      if (connectArgs.OnSuccess != null) {
        // Success handlers get IsReconnect from the args, which is true for a handshake started by
        // Rehandshake.
        connectArgs.OnSuccess(new ConnectSuccessArgs {
          Latency = responseArgs.Latency,
          Extensions = GetExtensions(responseArgs.Response, connectArgs),
          IsReconnect = connectArgs.Reconnect,
          Timestamp = GetTimestamp(responseArgs.Response),
          ClientId = GetClientId(responseArgs.Response),
          Client = this
        });
      }
    }

    private void RaiseConnectComplete(ConnectArgs connectArgs, ClientResponseArgs responseArgs) {
      if (connectArgs.OnComplete != null) {
        // Complete runs after failure or success and carries the same latency, extensions and id
        // details.
        connectArgs.OnComplete(new ConnectCompleteArgs {
          Latency = responseArgs.Latency,
          Extensions =  GetExtensions(responseArgs.Response, connectArgs),
          IsReconnect = connectArgs.Reconnect,
          Timestamp = GetTimestamp(responseArgs.Response),
          ClientId = GetClientId(responseArgs.Response),
          Client = this
        });
      }
    }

    private void RaiseDisconnectFailure(DisconnectArgs disconnectArgs, ClientResponseArgs responseArgs) {
      if (disconnectArgs.OnFailure != null) {
        // Disconnect failures report only; no retry is offered here.
        disconnectArgs.OnFailure(new DisconnectFailureArgs {
          Exception = responseArgs.Exception,
          Latency = responseArgs.Latency,
          Extensions = GetExtensions(responseArgs.Response, disconnectArgs),
          Timestamp = GetTimestamp(responseArgs.Response),
          ClientId = GetClientId(responseArgs.Response),
          Client = this
        });
      }
    }

    private void RaiseDisconnectSuccess(DisconnectArgs disconnectArgs, ClientResponseArgs responseArgs) {
      if (disconnectArgs.OnSuccess != null) {
        disconnectArgs.OnSuccess(new DisconnectSuccessArgs {
          Latency = responseArgs.Latency,
          Extensions = GetExtensions(responseArgs.Response, disconnectArgs),
          Timestamp = GetTimestamp(responseArgs.Response),
          ClientId = GetClientId(responseArgs.Response),
          Client = this
        });
      }
    }

    private void RaiseDisconnectComplete(DisconnectArgs disconnectArgs, ClientResponseArgs responseArgs) {
      if (disconnectArgs.OnComplete != null) {
        disconnectArgs.OnComplete(new DisconnectCompleteArgs {
          Latency = responseArgs.Latency,
          Extensions = GetExtensions(responseArgs.Response, disconnectArgs),
          Timestamp = GetTimestamp(responseArgs.Response),
          ClientId = GetClientId(responseArgs.Response),
          Client = this
        });
      }
    }

    private void RaiseBindFailure(BindArgs bindArgs, ClientResponseArgs responseArgs) {
      if (bindArgs.OnFailure != null) {
        bindArgs.OnFailure(new BindFailureArgs {
          Exception = responseArgs.Exception,
          Latency = responseArgs.Latency,
          Extensions = GetExtensions(responseArgs.Response, bindArgs),
          IsRebind = bindArgs.Rebind,
          Timestamp = GetTimestamp(responseArgs.Response),
          ClientId = GetClientId(responseArgs.Response),
          Client = this
        });
      }
    }

    private void RaiseBindSuccess(BindArgs bindArgs, ClientResponseArgs responseArgs) {
      if (bindArgs.OnSuccess != null) {
        // The reported records come from the server's confirmed binding list, which must be
        // present on success.
        bindArgs.OnSuccess(new BindSuccessArgs {
          Records = responseArgs.Response.Binding.ToArray(),
          Latency = responseArgs.Latency,
          Extensions = GetExtensions(responseArgs.Response, bindArgs),
          IsRebind = bindArgs.Rebind,
          Timestamp = GetTimestamp(responseArgs.Response),
          ClientId = GetClientId(responseArgs.Response),
          Client = this
        });
      }
    }

    private void RaiseBindComplete(BindArgs bindArgs, ClientResponseArgs responseArgs) {
      if (bindArgs.OnComplete != null) {
        // IsRebind lets complete handlers tell replayed binds from first-time ones.
        bindArgs.OnComplete(new BindCompleteArgs {
          Latency = responseArgs.Latency,
          Extensions = GetExtensions(responseArgs.Response, bindArgs),
          IsRebind = bindArgs.Rebind,
          Timestamp = GetTimestamp(responseArgs.Response),
          ClientId = GetClientId(responseArgs.Response),
          Client = this
        });
      }
    }

    private void RaiseUnbindFailure(UnbindArgs unbindArgs, ClientResponseArgs responseArgs) {
      if (unbindArgs.OnFailure != null) {
        unbindArgs.OnFailure(new UnbindFailureArgs {
          Exception = responseArgs.Exception,
          Latency = responseArgs.Latency,
          Extensions = GetExtensions(responseArgs.Response, unbindArgs),
          Timestamp = GetTimestamp(responseArgs.Response),
          ClientId = GetClientId(responseArgs.Response),
          Client = this
        });
      }
    }

    private void RaiseUnbindSuccess(UnbindArgs unbindArgs, ClientResponseArgs responseArgs) {
      if (unbindArgs.OnSuccess != null) {
        // Reports the records the server confirmed as unbound, not the ones that were requested.
        unbindArgs.OnSuccess(new UnbindSuccessArgs {
          Records = responseArgs.Response.Binding.ToArray(),
          Latency = responseArgs.Latency,
          Extensions = GetExtensions(responseArgs.Response, unbindArgs),
          Timestamp = GetTimestamp(responseArgs.Response),
          ClientId = GetClientId(responseArgs.Response),
          Client = this
        });
      }
    }

    private void RaiseUnbindComplete(UnbindArgs unbindArgs, ClientResponseArgs responseArgs) {
      if (unbindArgs.OnComplete != null) {
        // Runs after both failure and success, following the matching handler.
        unbindArgs.OnComplete(new UnbindCompleteArgs {
          Latency = responseArgs.Latency,
          Extensions = GetExtensions(responseArgs.Response, unbindArgs),
          Timestamp = GetTimestamp(responseArgs.Response),
          ClientId = GetClientId(responseArgs.Response),
          Client = this
        });
      }
    }

    private void RaiseSubscribeFailure(SubscribeArgs subscribeArgs, ClientResponseArgs responseArgs) {
      if (subscribeArgs.OnFailure != null) {
        subscribeArgs.OnFailure(new SubscribeFailureArgs {
          Exception = responseArgs.Exception,
          Latency = responseArgs.Latency,
          Extensions = GetExtensions(responseArgs.Response, subscribeArgs),
          IsResubscribe = subscribeArgs.Resubscribe,
          Timestamp = GetTimestamp(responseArgs.Response),
          ClientId = GetClientId(responseArgs.Response),
          Client = this
        });
      }
    }

    private void RaiseSubscribeSuccess(SubscribeArgs subscribeArgs, ClientResponseArgs responseArgs) {
      if (subscribeArgs.OnSuccess != null) {
        // Reports the channels the server confirmed, which may differ from the channels requested.
        subscribeArgs.OnSuccess(new SubscribeSuccessArgs {
          Channels = responseArgs.Response.Subscription.ToArray(),
          Latency = responseArgs.Latency,
          Extensions = GetExtensions(responseArgs.Response, subscribeArgs),
          IsResubscribe = subscribeArgs.Resubscribe,
          Timestamp = GetTimestamp(responseArgs.Response),
          ClientId = GetClientId(responseArgs.Response),
          Client = this
        });
      }
    }

    private void RaiseSubscribeComplete(SubscribeArgs subscribeArgs, ClientResponseArgs responseArgs) {
      if (subscribeArgs.OnComplete != null) {
        // IsResubscribe lets handlers tell replayed subscriptions from first-time ones.
        subscribeArgs.OnComplete(new SubscribeCompleteArgs {
          Latency = responseArgs.Latency,
          Extensions = GetExtensions(responseArgs.Response, subscribeArgs),
          IsResubscribe = subscribeArgs.Resubscribe,
          Timestamp = GetTimestamp(responseArgs.Response),
          ClientId = GetClientId(responseArgs.Response),
          Client = this
        });
      }
    }

    private void RaiseUnsubscribeFailure(UnsubscribeArgs unsubscribeArgs, ClientResponseArgs responseArgs) {
      if (unsubscribeArgs.OnFailure != null) {
        unsubscribeArgs.OnFailure(new UnsubscribeFailureArgs {
          Exception = responseArgs.Exception,
          Latency = responseArgs.Latency,
          Extensions = GetExtensions(responseArgs.Response, unsubscribeArgs),
          Timestamp = GetTimestamp(responseArgs.Response),
          ClientId = GetClientId(responseArgs.Response),
          Client = this
        });
      }
    }

    private void RaiseUnsubscribeSuccess(UnsubscribeArgs unsubscribeArgs, ClientResponseArgs responseArgs) {
      if (unsubscribeArgs.OnSuccess != null) {
        // Channels come from the server's confirmed list, the same list used to update the cache.
        unsubscribeArgs.OnSuccess(new UnsubscribeSuccessArgs {
          Channels = responseArgs.Response.Subscription.ToArray(),
          Latency = responseArgs.Latency,
          Extensions = GetExtensions(responseArgs.Response, unsubscribeArgs),
          Timestamp = GetTimestamp(responseArgs.Response),
          ClientId = GetClientId(responseArgs.Response),
          Client = this
        });
      }
    }

    private void RaiseUnsubscribeComplete(UnsubscribeArgs unsubscribeArgs, ClientResponseArgs responseArgs) {
      if (unsubscribeArgs.OnComplete != null) {
        // Runs after the failure or success handler on both paths.
        unsubscribeArgs.OnComplete(new UnsubscribeCompleteArgs {
          Latency = responseArgs.Latency,
          Extensions = GetExtensions(responseArgs.Response, unsubscribeArgs),
          Timestamp = GetTimestamp(responseArgs.Response),
          ClientId = GetClientId(responseArgs.Response),
          Client = this
        });
      }
    }

    private void RaisePublishFailure(PublishArgs publishArgs, ClientResponseArgs responseArgs) {
      if (publishArgs.OnFailure != null) {
        // Failure args may have no response, so the getters supply fallbacks.
        publishArgs.OnFailure(new PublishFailureArgs {
          Exception = responseArgs.Exception,
          Latency = responseArgs.Latency,
          Extensions = GetExtensions(responseArgs.Response, publishArgs),
          Timestamp = GetTimestamp(responseArgs.Response),
          ClientId = GetClientId(responseArgs.Response),
          Client = this
        });
      }
    }

    private void RaisePublishSuccess(PublishArgs publishArgs, ClientResponseArgs responseArgs) {
      if (publishArgs.OnSuccess != null) {
        // Echoes the channel and data exactly as returned in the server's reply.
        publishArgs.OnSuccess(new PublishSuccessArgs {
          Channel = responseArgs.Response.Channel,
          DataJson = responseArgs.Response.DataJson,
          Latency = responseArgs.Latency,
          Extensions = GetExtensions(responseArgs.Response, publishArgs),
          Timestamp = GetTimestamp(responseArgs.Response),
          ClientId = GetClientId(responseArgs.Response),
          Client = this
        });
      }
    }

    private void RaisePublishComplete(PublishArgs publishArgs, ClientResponseArgs responseArgs) {
      if (publishArgs.OnComplete != null) {
        // The last handler to run for a publish, on both paths.
        publishArgs.OnComplete(new PublishCompleteArgs {
          Latency = responseArgs.Latency,
          Extensions = GetExtensions(responseArgs.Response, publishArgs),
          Timestamp = GetTimestamp(responseArgs.Response),
          ClientId = GetClientId(responseArgs.Response),
          Client = this
        });
      }
    }

    #region Getters

    private static Extensions GetExtensions(Message response, Extensible methodArgs) {
      // Without a response, as after a transport error, the extensions the caller sent are
      // reported instead.
      return response == null ? methodArgs.Extensions : response.Extensions;
    }

    private static DateTime? GetTimestamp(Message response) {
      // There is no timestamp without a response, so null is reported.
      return response == null ? (DateTime?)null : response.Timestamp;
    }

    private string GetClientId(Message response) {
      // Without a response, the client's current id is reported, which may be null.
      return response == null ? ClientId : response.ClientId;
    }

    #endregion

    #region Events

    private void RaiseEvent<T>(DoubleCallback<Client, T> eventMethod, T args) where T : ClientEventArgs {
      // Client is set before the null check, so the args are complete even when no handler is
      // attached.
      args.Client = this;
      if (eventMethod != null) {
        eventMethod(this, args);
      }
    }

    private bool RaiseBeforeEvent<T>(DoubleCallback<Client, T> eventMethod, T args) where T : ClientBeforeEventArgs {
      RaiseEvent(eventMethod, args);
      // True means go ahead; any before handler can stop the operation by setting Cancel.
      return !args.Cancel;
    }

    private bool RaiseAfterEvent<T>(DoubleCallback<Client, T> eventMethod, T args, ClientResponseArgs responseArgs) where T : ClientAfterEventArgs {
      // The outcome is copied into the event args so static handlers can inspect it before
      // deciding whether to cancel.
      args.Latency = responseArgs.Latency;
      args.Exception = responseArgs.Exception;
      args.Response = responseArgs.Response;
      RaiseEvent(eventMethod, args);
      return !args.Cancel;
    }

    #endregion

    public void Dispose() {
      // Disposes any scheduled reconnect timer, then shuts down both the normal and the stream
      // transfer.
      if (ReconnectTimer != null) {
        ReconnectTimer.Dispose();
      }
      HttpTransfer.Shutdown();
      StreamHttpTransfer.Shutdown();
    }

    /// <summary>
    /// Gets the current list of subscribed channels.
    /// </summary>
    /// <returns>The currently subscribed channels.</returns>
    public SubscribedChannels GetSubscribedChannels() {
      SubscribedChannels subscribedChannels;
      lock (SubscribeArgsCacheLock) {
        // A snapshot of the cache keys, taken under the lock, so it lists only channels the server
        // has confirmed.
        subscribedChannels = new SubscribedChannels(SubscribeArgsCache.Keys);
      }
      return subscribedChannels;
    }

    /// <summary>
    /// Gets the current records bound to the client.
    /// </summary>
    /// <returns>The currently bound records.</returns>
    public BoundRecords GetBoundRecords() {
      BoundRecords boundRecords;
      lock (BindArgsCacheLock) {
        // Returns a clone, so callers cannot change the client's internal map.
        boundRecords = BoundRecords.Clone();
      }
      return boundRecords;
    }

    /// <summary>
    /// Gets the current record bound to the client by key.
    /// </summary>
    /// <param name="key">The key to search for.</param>
    /// <returns>The record for the key.</returns>
    public Record GetBoundRecord(string key) {
      lock (BindArgsCacheLock) {
        // Null means the key is not currently bound.
        return BoundRecords == null ? null : BoundRecords.GetRecord(key);
      }
    }

    /// <summary>
    /// Gets the current value JSON bound to the client by key.
    /// </summary>
    /// <param name="key">The key to search for.</param>
    /// <returns>The value JSON for the key.</returns>
    public string GetBoundValueJson(string key) {
      // Null both when the key is unbound and when the bound record's value is null.
      Record record = GetBoundRecord(key);
      return record == null ? null : record.ValueJson;
    }

    #endregion
  }
}
