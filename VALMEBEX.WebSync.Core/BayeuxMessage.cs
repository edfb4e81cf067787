/*
 * Holds one Bayeux protocol message. It adds id, client id, subscriptions, bindings, version
 * negotiation, connection types and advice to the fields inherited from BayeuxBaseMessage. Every
 * setter stores the value and then sets IsDirty, so any assignment marks the message changed, even
 * when the value is null or the same as before. JSON conversion is handed entirely to
 * BayeuxSerializer: the instance ToJson forwards to the static overload, and the Multiple variants
 * read or write a whole array of messages as one JSON payload.
 */
using System;

namespace VALMEBEX.WebSync.Core
{
	internal class BayeuxMessage : BayeuxBaseMessage
	{
		private string _Id;
		private string _ClientId;
		private string[] _Subscription;
		private BayeuxRecord[] _Binding;
		private string _Version;
		private string _MinimumVersion;
		private BayeuxConnectionType[] _SupportedConnectionTypes;
		/// <summary>
		/// Nullable, so an unset connection type is told apart from every enum value, unlike the
		/// array fields, which simply stay null.
		/// </summary>
		private BayeuxConnectionType? _ConnectionType;
		private BayeuxAdvice _Advice;
	
		public string Id
		{
			get { return _Id; }
			set
			{
				_Id = value;
				IsDirty = true;
			}
		}

		public string ClientId
		{
			get { return _ClientId; }
			set
			{
				_ClientId = value;
				IsDirty = true;
			}
		}

		public string[] Subscription
		{
			get { return _Subscription; }
			set
			{
				_Subscription = value;
				IsDirty = true;
			}
		}

		public BayeuxRecord[] Binding
		{
			get { return _Binding; }
			set
			{
				_Binding = value;
				IsDirty = true;
			}
		}

		public string Version
		{
			get { return _Version; }
			set
			{
				_Version = value;
				IsDirty = true;
			}
		}

		public string MinimumVersion
		{
			get { return _MinimumVersion; }
			set
			{
				_MinimumVersion = value;
				IsDirty = true;
			}
		}

		public BayeuxConnectionType[] SupportedConnectionTypes
		{
			get { return _SupportedConnectionTypes; }
			set
			{
				_SupportedConnectionTypes = value;
				IsDirty = true;
			}
		}

		public BayeuxConnectionType? ConnectionType
		{
			get { return _ConnectionType; }
			set
			{
				_ConnectionType = value;
				IsDirty = true;
			}
		}

		public BayeuxAdvice Advice
		{
			get { return _Advice; }
			set
			{
				_Advice = value;
				IsDirty = true;
			}
		}

        #region To/From JSON

        public string ToJson()
        {
            return ToJson(this);
        }

        public static string ToJson(BayeuxMessage message)
        {
            return BayeuxSerializer.SerializeMessage(message);
        }

        public static BayeuxMessage FromJson(string messageJson)
        {
            return BayeuxSerializer.DeserializeMessage(messageJson);
        }

        /// <summary>
        /// Writes the whole batch as a single string; FromJsonMultiple is its inverse and returns
        /// the messages in the same order.
        /// </summary>
        public static string ToJsonMultiple(BayeuxMessage[] messages)
        {
            return BayeuxSerializer.SerializeMessageArray(messages);
        }

		public static BayeuxMessage[] FromJsonMultiple(string messagesJson)
		{
			return BayeuxSerializer.DeserializeMessageArray(messagesJson);
        }
        #endregion
	}
}
