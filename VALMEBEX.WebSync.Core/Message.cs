using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using VALMEBEX.WebSync.Core;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Represents a client message that is sent to the server.
    /// </summary>
    [Serializable()]
    public class Message : BaseMessage
    {
        #region Fields

        /// <summary>
        /// Gets or sets the unique GUID of the message.
        /// </summary>
        public string Id { get; internal set; }

        /// <summary>
        /// Gets or sets the unique client id of the message.
        /// </summary>
        public string ClientId { get; internal set; }

        /// <summary>
        /// Gets or sets the list of subscriptions in the event that the given Message
        /// is a subscribe or unsubscribe message.
        /// </summary>
        public List<string> Subscription { get; internal set; }

        /// <summary>
        /// Gets or sets the list of bindings in the event that the given Message
        /// is a bind or unbind message.
        /// </summary>
        public List<Record> Binding { get; internal set; }

        #endregion

        #region Type/advanced accessors

        /// <summary>
        /// Gets the <see cref="MessageType"/> that represents the given Message.
        /// </summary>
        public MessageType Type
        {
            // Computed from Channel on every read, so changing Channel changes the type. The
            // handshake channel maps to Connect. Other channels that BayeuxMetaChannels.IsMeta
            // reports as meta give Unknown, and all remaining channels count as Publish.
            get
            {
                if (Channel == "/meta/handshake")
                {
                    return MessageType.Connect;
                }
                if (Channel == "/meta/disconnect")
                {
                    return MessageType.Disconnect;
                }
                if (Channel == "/meta/bind")
                {
                    return MessageType.Bind;
                }
                if (Channel == "/meta/unbind")
                {
                    return MessageType.Unbind;
                }
                if (Channel == "/meta/subscribe")
                {
                    return MessageType.Subscribe;
                }
                if (Channel == "/meta/unsubscribe")
                {
                    return MessageType.Unsubscribe;
                }
                if (!BayeuxMetaChannels.IsMeta(Channel))
                {
                    return MessageType.Publish;
                }
                return MessageType.Unknown;
            }
        }

        /// <summary>
        /// Bayeux protocol fields kept internal. ToBayeux and FromBayeux copy them across, so a
        /// JSON round trip keeps them.
        /// </summary>
        internal BayeuxAdvice Advice { get; set; }
        internal BayeuxConnectionType? ConnectionType { get; set; }
        internal string MinimumVersion { get; set; }
        internal BayeuxConnectionType[] SupportedConnectionTypes { get; set; }
        internal string Version { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the given message is a subscribe message to the given
        /// channel.
        /// </summary>
        /// <param name="channel">The channel to check is being subscribe to.</param>
        /// <returns>
        /// <strong>True</strong> if the given message is a subscribe message to the given
        /// channel; otherwise <strong>false</strong>.
        /// </returns>
        public bool IsSubscribingTo(string channel)
        {
            // Precondition: a subscribe message must carry a Subscription list, otherwise Contains
            // throws NullReferenceException. The Type check short-circuits first, so other message
            // types never touch the list.
            return Type == MessageType.Subscribe && Subscription.Contains(channel);
        }

        /// <summary>
        /// Determines whether the given message is an unsubscribe message to the given
        /// channel.
        /// </summary>
        /// <param name="channel">The channel to check is being unsubscribe to.</param>
        /// <returns>
        /// <strong>True</strong> if the given message is a unsubscribe message to the given
        /// channel; otherwise <strong>false</strong>.
        /// </returns>
        public bool IsUnsubscribingFrom(string channel)
        {
            // Same precondition as IsSubscribingTo: an unsubscribe message needs a non-null
            // Subscription list.
            return Type == MessageType.Unsubscribe && Subscription.Contains(channel);
        }

        /// <summary>
        /// Determines whether the given message is a connect message.
        /// </summary>
        /// <returns>
        /// <strong>True</strong> if the given message is a connect message; otherwise
        /// <strong>false</strong>.
        /// </returns>
        public bool IsConnect()
        {
            // True for the handshake channel, because that is the channel Type maps to Connect.
            return Type == MessageType.Connect;
        }

        /// <summary>
        /// Determines whether the given message is a disconnect message.
        /// </summary>
        /// <returns>
        /// <strong>True</strong> if the given message is a disconnect message; otherwise
        /// <strong>false</strong>.
        /// </returns>
        public bool IsDisconnect()
        {
            return Type == MessageType.Disconnect;
        }

        /// <summary>
        /// Determines whether the given message is a bind message.
        /// </summary>
        /// <returns>
        /// <strong>True</strong> if the given message is a bind message; otherwise
        /// <strong>false</strong>.
        /// </returns>
        public bool IsBind()
        {
            return Type == MessageType.Bind;
        }

        /// <summary>
        /// Determines whether the given message is an unbind message.
        /// </summary>
        /// <returns>
        /// <strong>True</strong> if the given message is an unbind message; otherwise
        /// <strong>false</strong>.
        /// </returns>
        public bool IsUnbind()
        {
            return Type == MessageType.Unbind;
        }

        /// <summary>
        /// Determines whether the given message is a subscribe message.
        /// </summary>
        /// <returns>
        /// <strong>True</strong> if the given message is a subscribe message; otherwise
        /// <strong>false</strong>.
        /// </returns>
        public bool IsSubscribe()
        {
            return Type == MessageType.Subscribe;
        }

        /// <summary>
        /// Determines whether the given message is an unsubscribe message.
        /// </summary>
        /// <returns>
        /// <strong>True</strong> if the given message is an unsubscribe message; otherwise
        /// <strong>false</strong>.
        /// </returns>
        public bool IsUnsubscribe()
        {
            return Type == MessageType.Unsubscribe;
        }

        /// <summary>
        /// Determines whether the given message is a publish message.
        /// </summary>
        /// <returns>
        /// <strong>True</strong> if the given message is a publish message; otherwise
        /// <strong>false</strong>.
        /// </returns>
        public bool IsPublish()
        {
            return Type == MessageType.Publish;
        }

        #endregion

        #region Conversion methods

        /// <summary>
        /// Converts the given message to a JSON string.
        /// </summary>
        /// <returns>A JSON string that represents this message.</returns>
        public string ToJson()
        {
            return Message.ToJson(this);
        }

        /// <summary>
        /// Converts the given message to a JSON string.
        /// </summary>
        /// <param name="message">The message to convert.</param>
        /// <returns>A JSON string that represents the given message.</returns>
        public static string ToJson(Message message)
        {
            // Serialization always goes through the Bayeux form, so ToBayeux decides which fields
            // reach the JSON.
            return BayeuxMessage.ToJson(ToBayeux(message));
        }

        /// <summary>
        /// Converts the given JSON string to a message.
        /// </summary>
        /// <param name="messageJson">The message JSON to convert.</param>
        /// <returns>A Message that represents the given JSON string.</returns>
        public static Message FromJson(string messageJson)
        {
            return FromBayeux(BayeuxMessage.FromJson(messageJson));
        }

        /// <summary>
        /// Converts the given messages to their corresponding JSON string.
        /// </summary>
        /// <param name="messages">The message to convert.</param>
        /// <returns>The JSON string that represents the given messages.</returns>
        public static string ToJsonMultiple(Message[] messages)
        {
            return BayeuxMessage.ToJsonMultiple(ToBayeuxMultiple(messages));
        }

        /// <summary>
        /// Converts the given JSON string to the corresponding messages.
        /// </summary>
        /// <param name="messageJsons">The message JSONs to convert.</param>
        /// <returns>The messages that represents the given JSON string.</returns>
        public static Message[] FromJsonMultiple(string messageJsons)
        {
            return FromBayeuxMultiple(BayeuxMessage.FromJsonMultiple(messageJsons));
        }

        internal static BayeuxMessage ToBayeux(Message message)
        {
            BayeuxMessage bayeux = new BayeuxMessage();
            bayeux.Channel = message.Channel;
            bayeux.Data = message.DataJson;
            bayeux.Error = message.Error;
            bayeux.Successful = message.Successful;
            bayeux.Timestamp = BayeuxBaseMessage.ConvertDateTimeToString(message.Timestamp);
            // Ext is left null when there are no extensions, instead of holding an empty JSON
            // object.
            bayeux.Ext = message.Extensions.Count > 0 ? message.Extensions.ToJson() : null;
            bayeux.ClientId = message.ClientId;
            bayeux.Id = message.Id;
            // Copies the list into a new array, so later changes to the message's list do not
            // affect the Bayeux message. Null stays null.
            bayeux.Subscription = (message.Subscription == null ? null : message.Subscription.ToArray());
            bayeux.Binding = (message.Binding == null ? null : Record.ToBayeuxMultiple(message.Binding.ToArray()));
            bayeux.Advice = message.Advice;
            bayeux.ConnectionType = message.ConnectionType;
            bayeux.MinimumVersion = message.MinimumVersion;
            // The array is assigned by reference, not copied, so the message and the Bayeux
            // message share it.
            bayeux.SupportedConnectionTypes = message.SupportedConnectionTypes;
            bayeux.Version = message.Version;
            return bayeux;
        }

        internal static Message FromBayeux(BayeuxMessage bayeuxMessage)
        {
            Message message = new Message();
            message.Channel = bayeuxMessage.Channel;
            message.DataJson = bayeuxMessage.Data;
            message.Error = bayeuxMessage.Error;
            message.Successful = bayeuxMessage.Successful;
            message.Timestamp = BayeuxBaseMessage.ConvertStringToDateTime(bayeuxMessage.Timestamp);
            // Ext is null when the incoming message had none. The Extensions setter turns a null
            // result into an empty collection.
            message.Extensions = Extensions.FromJson(bayeuxMessage.Ext);
            message.ClientId = bayeuxMessage.ClientId;
            message.Id = bayeuxMessage.Id;
            // Copied into a new list, so editing the message's list does not modify the Bayeux
            // array.
            message.Subscription = (bayeuxMessage.Subscription == null ? null : new List<string>(bayeuxMessage.Subscription));
            message.Binding = (bayeuxMessage.Binding == null ? null : new List<Record>(Record.FromBayeuxMultiple(bayeuxMessage.Binding)));
            message.Advice = bayeuxMessage.Advice;
            message.ConnectionType = bayeuxMessage.ConnectionType;
            message.MinimumVersion = bayeuxMessage.MinimumVersion;
            // Shared by reference with the Bayeux message, as in ToBayeux.
            message.SupportedConnectionTypes = bayeuxMessage.SupportedConnectionTypes;
            message.Version = bayeuxMessage.Version;
            return message;
        }

        internal static BayeuxMessage[] ToBayeuxMultiple(Message[] messages)
        {
            // Output keeps the input order, one to one. An empty array gives an empty array, and a
            // null array throws NullReferenceException.
            BayeuxMessage[] bayeuxMessages = new BayeuxMessage[messages.Length];
            for (int i = 0; i < messages.Length; i++)
            {
                bayeuxMessages[i] = Message.ToBayeux(messages[i]);
            }
            return bayeuxMessages;
        }

        internal static Message[] FromBayeuxMultiple(BayeuxMessage[] bayeuxMessages)
        {
            // Same rules as ToBayeuxMultiple: order kept, empty gives empty, and null throws.
            Message[] messages = new Message[bayeuxMessages.Length];
            for (int i = 0; i < bayeuxMessages.Length; i++)
            {
                messages[i] = Message.FromBayeux(bayeuxMessages[i]);
            }
            return messages;
        }

        #endregion
    }
}
