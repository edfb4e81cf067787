using System;
using System.Threading;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Publishes over HTTP; each publish is a single request with the publications serialized as
    /// JSON.
    /// </summary>
    public class Publisher : BaseClient, IDisposable
    {
        #region Public Properties
        /// <summary>
        /// Sent as the "key" query parameter on every publish request.
        /// </summary>
        public string DomainKey { get; protected internal set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Publisher"/> class.
        /// </summary>
        public Publisher() : this(new PublisherArgs())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Publisher" /> class.
        /// </summary>
        /// <param name="publisherArgs">The publisher args.</param>
        public Publisher(PublisherArgs publisherArgs) : base(publisherArgs)
        {
            DomainKey = publisherArgs.DomainKey;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Publisher"/> class.
        /// </summary>
        /// <param name="requestUrl">The request URL.</param>
        public Publisher(string requestUrl) : this(new PublisherArgs(requestUrl))
        {
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Occurs before the publication.
        /// </summary>
        public static event DoubleCallback<Publisher, BeforePublicationArgs> OnBeforePublication;

        /// <summary>
        /// Occurs after the publication.
        /// </summary>
        public static event DoubleCallback<Publisher, AfterPublicationArgs> OnAfterPublication;

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Quick publish a publication to a channel.
        /// </summary>
        /// <param name="channel">The channel to publish to.</param>
        /// <param name="dataJson">The data of the publication.</param>
        /// <returns>The published <see cref="Publication"/>.</returns>
        public static Publication QuickPublish(string channel, string dataJson)
        {
            return QuickPublish(channel, dataJson, new PublisherArgs());
        }

        /// <summary>
        /// Quick publish a publication.
        /// </summary>
        /// <param name="publication">The <see cref="Publication"/> to publish.</param>
        /// <returns>The published <see cref="Publication"/>.</returns>
        public static Publication QuickPublish(Publication publication)
        {
            return QuickPublish(publication, new PublisherArgs());
        }

        /// <summary>
        /// Quick publish multiple publications.
        /// </summary>
        /// <param name="publications">The <see cref="Publication"/> objects to publish.</param>
        /// <returns>The published <see cref="Publication"/> objects.</returns>
        public static Publication[] QuickPublish(Publication[] publications)
        {
            return QuickPublish(publications, new PublisherArgs());
        }

        /// <summary>
        /// Quick publish a publication to a channel using publisher arguments.
        /// </summary>
        /// <param name="channel">The channel to publish to.</param>
        /// <param name="dataJson">The data of the publication.</param>
        /// <param name="args">The <see cref="PublisherArgs"/> to use.</param>
        /// <returns>The published <see cref="Publication"/>.</returns>
        public static Publication QuickPublish(string channel, string dataJson, PublisherArgs args)
        {
            return new Publisher(args).Publish(channel, dataJson);
        }

        /// <summary>
        /// Quick publish a publication using publisher arguments.
        /// </summary>
        /// <param name="publication">The <see cref="Publication"/> to publish.</param>
        /// <param name="args">The <see cref="PublisherArgs"/> to use.</param>
        /// <returns>The published <see cref="Publication"/>.</returns>
        public static Publication QuickPublish(Publication publication, PublisherArgs args)
        {
            return new Publisher(args).Publish(publication);
        }

        /// <summary>
        /// Quick publish multiple publications using publisher arguments.
        /// </summary>
        /// <param name="publications">The <see cref="Publication"/> objects to publish.</param>
        /// <param name="args">The <see cref="PublisherArgs"/> to use.</param>
        /// <returns>The published <see cref="Publication"/> objects.</returns>
        public static Publication[] QuickPublish(Publication[] publications, PublisherArgs args)
        {
            return new Publisher(args).Publish(publications);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Publishes a publication to a channel synchronously.
        /// </summary>
        /// <param name="channel">The channel to publish to.</param>
        /// <param name="dataJson">The data of the publication.</param>
        /// <returns>The published <see cref="Publication"/>.</returns>
        public Publication Publish(string channel, string dataJson)
        {
            Publication publication = new Publication();
            publication.Channel = channel;
            publication.DataJson = dataJson;

            return Publish(publication);
        }

        /// <summary>
        /// Publishes a publication synchronously.
        /// </summary>
        /// <param name="publication">The <see cref="Publication"/> to publish.</param>
        /// <returns>The published <see cref="Publication"/>.</returns>
        public Publication Publish(Publication publication)
        {
            PublishOutput output = new PublishOutput();
            PublishCallback callback = new PublishCallback(output);

            PublicationArgs args = new PublicationArgs();
            args.Publication = publication;
            args.Synchronous = true;

            args.OnException = callback.OnException;
            args.OnComplete = callback.OnComplete;

            Publish(args);

            // If a before handler or an after handler cancels, neither callback runs. Both fields
            // then stay null, and the method returns null without throwing.
            if (output.Exception != null)
            {
                throw output.Exception;
            }

            return output.PublishedPublication;
        }

        /// <summary>
        /// Publishes multiple publications synchronously.
        /// </summary>
        /// <param name="publications">The <see cref="Publication"/> objects to publish.</param>
        /// <returns>The published <see cref="Publication"/> objects.</returns>
        public Publication[] Publish(Publication[] publications)
        {
            PublishMultipleOutput output = new PublishMultipleOutput();
            PublishMultipleCallback callback = new PublishMultipleCallback(output);

            PublicationArgs args = new PublicationArgs();
            args.Publications = publications;
            args.Synchronous = true;

            args.OnException = callback.OnException;
            args.OnComplete = callback.OnComplete;

            Publish(args);

            if (output.Exception != null)
            {
                throw output.Exception;
            }

            return output.PublishedPublications;
        }

        /// <summary>
        /// Publishes a publication asynchronously
        /// </summary>
        /// <param name="publicationArgs">The publication args.</param>
        public Publisher Publish(PublicationArgs publicationArgs)
        {
            // A null or empty array is rejected before any event is raised or any request is sent.
            if (publicationArgs.Publications == null || publicationArgs.Publications.Length == 0)
            {
                throw new ArgumentException("Please specify the publication(s) to publish.");
            }

            PerformPublish(publicationArgs);

            return this;
        }

        private void PerformPublish(PublicationArgs publicationArgs)
        {
            // raise the before event
            BeforePublicationArgs eventArgs = new BeforePublicationArgs { OriginalArgs = publicationArgs };
            // Nothing is sent when a before handler sets Cancel, and no completion or exception
            // callback follows.
            if (RaiseBeforeEvent(OnBeforePublication, eventArgs))
            {
                Send(
                    publicationArgs.Publications,
                    CheckSynchronous(publicationArgs.Synchronous),
                    PerformPublishCallback,
                    publicationArgs);
            }
        }

        private void PerformPublishCallback(PublisherResponseArgs responseArgs)
        {
            // raise the after event
            PublicationArgs publicationArgs = (PublicationArgs)responseArgs.State;
            AfterPublicationArgs eventArgs = new AfterPublicationArgs { OriginalArgs = publicationArgs };
            // The after event runs before the caller's callbacks, and a cancel there hides both
            // success and failure from the caller.
            if (RaiseAfterEvent(OnAfterPublication, eventArgs, responseArgs))
            {
                if (responseArgs.Exception != null)
                {
                    RaisePublicationException(publicationArgs, responseArgs);
                }
                else
                {
                    RaisePublicationComplete(publicationArgs, responseArgs);
                }
            }
        }

        /// <summary>
        /// state is passed through untouched and comes back in the response args.
        /// </summary>
        private void Send(Publication[] writePublications, bool synchronous, SingleCallback<PublisherResponseArgs> callback, object state)
        {
            string writeContent = BayeuxPublication.ToJsonMultiple(Publication.ToBayeuxMultiple(writePublications));

            // add the query string parameters
            string url = AbsolutizeUrl(RequestUrl).ToString();
            url = AddQueryToUrl(url, "key", DomainKey);
            url = AddQueryToUrl(url, "src", Source);

            HttpTransfer.SendContentInternal(new SendContentArgs
            {
                Sender = this,
                Retries = Retries,
                Referrer = DomainName,
                Synchronous = synchronous,
                Url = url,
                WriteContent = writeContent,
                WriteContentType = "application/json",
                Timeout = RequestTimeout,
                OnRequestCreated = OnRequestCreated,
                State = new PublisherSendState { WritePublications = writePublications, Callback = callback, State = state },
                Callback = SendCallback
            });
        }

        private void SendCallback(ReceiveContentArgs args)
        {
            PublisherSendState state = (PublisherSendState)args.State;
            SingleCallback<PublisherResponseArgs> callback = state.Callback;

            // On a transport failure the exception is passed on without latency or a response.
            if (args.Exception != null)
            {
                callback(new PublisherResponseArgs { State = state.State, Exception = args.Exception });
                return;
            }

            Publication[] readPublications;
            // An empty body counts as success. The same objects that were sent are marked
            // successful, stamped with the current UTC time and returned.
            if (String.IsNullOrEmpty(args.ReadContent))
            {
                Publication[] newPublications = state.WritePublications;
                foreach (Publication publication in newPublications)
                {
                    publication.Successful = true;
                    publication.Timestamp = DateTime.UtcNow;
                }

                readPublications = newPublications;
            }
            else
            {
                readPublications = Publication.FromBayeuxMultiple(BayeuxPublication.FromJsonMultiple(args.ReadContent));
            }

            // A non-empty body that yields no publications is reported as an invalid response.
            if (readPublications == null || readPublications.Length == 0)
            {
                callback(new PublisherResponseArgs { Latency = args.Latency, State = state.State, Exception = new PublisherException(InvalidResponseMessage) });
                return;
            }

            callback(new PublisherResponseArgs { Response = readPublications, Latency = args.Latency, State = state.State });
        }

        private void RaisePublicationException(PublicationArgs publicationArgs, PublisherResponseArgs responseArgs)
        {
            if (publicationArgs.OnException != null)
            {
                publicationArgs.OnException(new PublicationExceptionArgs { Exception = responseArgs.Exception, Latency = responseArgs.Latency, Publisher = this });
            }
        }

        private void RaisePublicationComplete(PublicationArgs publicationArgs, PublisherResponseArgs responseArgs)
        {
            if (publicationArgs.OnComplete != null)
            {
                publicationArgs.OnComplete(new PublicationCompleteArgs { Latency = responseArgs.Latency, Publications = responseArgs.Response, Publisher = this });
            }
        }

        /// <summary>
        /// Publisher is set on args even when no handler is attached.
        /// </summary>
        private void RaiseEvent<T>(DoubleCallback<Publisher, T> eventMethod, T args) where T : PublisherEventArgs
        {
            args.Publisher = this;

            if (eventMethod != null)
            {
                // invoke the eventhandler
                eventMethod(this, args);
            }
        }

        private bool RaiseBeforeEvent<T>(DoubleCallback<Publisher, T> eventMethod, T args) where T : PublisherBeforeEventArgs
        {
            RaiseEvent(eventMethod, args);

            return !args.Cancel;
        }

        /// <summary>
        /// The response fields are copied before the handlers run so the after handlers can inspect
        /// the result.
        /// </summary>
        private bool RaiseAfterEvent<T>(DoubleCallback<Publisher, T> eventMethod, T args, PublisherResponseArgs responseArgs) where T : PublisherAfterEventArgs
        {
            args.Latency = responseArgs.Latency;
            args.Exception = responseArgs.Exception;
            args.Response = responseArgs.Response;

            RaiseEvent(eventMethod, args);

            return !args.Cancel;
        }

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            HttpTransfer.Shutdown();
        }

        #endregion
    }
}
