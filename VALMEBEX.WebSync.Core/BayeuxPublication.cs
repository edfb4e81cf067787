/*
 * Represents a publication as a slimmer Bayeux message and converts between the two forms, with
 * JSON handled by BayeuxSerializer as for BayeuxMessage. The mapping methods copy only the six
 * shared fields: Channel, Data, Error, Ext, Successful and Timestamp. Turning a message into a
 * publication therefore drops id, client id, subscriptions, bindings, version data, connection
 * types and advice. Turning it back leaves those fields unset on the new message.
 */
namespace VALMEBEX.WebSync.Core
{
	internal class BayeuxPublication : BayeuxBaseMessage
	{
        #region To/From JSON

        public string ToJson()
        {
            return ToJson(this);
        }

        public static string ToJson(BayeuxPublication publication)
        {
            return BayeuxSerializer.SerializePublication(publication);
        }

        public static BayeuxPublication FromJson(string publicationJson)
        {
            return BayeuxSerializer.DeserializePublication(publicationJson);
        }

        public static string ToJsonMultiple(BayeuxPublication[] publications)
        {
            return BayeuxSerializer.SerializePublicationArray(publications);
        }

		public static BayeuxPublication[] FromJsonMultiple(string publicationsJson)
		{
			return BayeuxSerializer.DeserializePublicationArray(publicationsJson);
		}
		#endregion

		#region Message Mapping

		public static BayeuxMessage ToMessage(BayeuxPublication publication)
		{
			BayeuxMessage message = new BayeuxMessage();
			message.Channel = publication.Channel;
			message.Data = publication.Data;
			message.Error = publication.Error;
			message.Ext = publication.Ext;
			message.Successful = publication.Successful;
			message.Timestamp = publication.Timestamp;
			return message;
		}

		public static BayeuxPublication FromMessage(BayeuxMessage message)
		{
			BayeuxPublication publication = new BayeuxPublication();
			publication.Channel = message.Channel;
			publication.Data = message.Data;
			publication.Error = message.Error;
			publication.Ext = message.Ext;
			publication.Successful = message.Successful;
			publication.Timestamp = message.Timestamp;
			return publication;
		}

		/// <summary>
		/// Keeps order, so element i of the result comes from element i of the input, and an empty
		/// array gives an empty array. A null array throws when Length is read, and a null element
		/// throws inside ToMessage when its Channel is read.
		/// </summary>
		public static BayeuxMessage[] ToMessages(BayeuxPublication[] publications)
		{
			BayeuxMessage[] messages = new BayeuxMessage[publications.Length];
			for (int i = 0; i < publications.Length; i++)
			{
				messages[i] = ToMessage(publications[i]);
			}
			return messages;
		}

		public static BayeuxPublication[] FromMessages(BayeuxMessage[] messages)
		{
			BayeuxPublication[] publications = new BayeuxPublication[messages.Length];
			for (int i = 0; i < messages.Length; i++)
			{
				publications[i] = FromMessage(messages[i]);
			}
			return publications;
		}

		#endregion
	}
}
