using System.Linq;
using System.Web;

namespace VALMEBEX.WebSync.Core
{
    /// <summary>
    /// Defines an outbound message from the client.
    /// </summary>
    public class Publication : BaseMessage
    {
        #region Conversion methods

        /// <summary>
        /// Converts the given message to a JSON string.
        /// </summary>
        /// <returns>A JSON string that represents this message.</returns>
        public string ToJson()
        {
            return Publication.ToJson(this);
        }

        /// <summary>
        /// Converts the given message to a JSON string.
        /// </summary>
        /// <param name="publication">The message to convert.</param>
        /// <returns>A JSON string that represents the given message.</returns>
        public static string ToJson(Publication publication)
        {
            // Serialises through the Bayeux wire form, so only fields copied by ToBayeux reach the
            // JSON.
            return BayeuxPublication.ToJson(Publication.ToBayeux(publication));
        }

        /// <summary>
        /// Converts the given JSON string to a message.
        /// </summary>
        /// <param name="publicationJson">The message JSON to convert.</param>
        /// <returns>A Message that represents the given JSON string.</returns>
        public static Publication FromJson(string publicationJson)
        {
            return FromBayeux(BayeuxPublication.FromJson(publicationJson));
        }

        /// <summary>
        /// Converts the given messages to their corresponding JSON string.
        /// </summary>
        /// <param name="publications">The message to convert.</param>
        /// <returns>The JSON string that represents the given messages.</returns>
        public static string ToJsonMultiple(Publication[] publications)
        {
            return BayeuxPublication.ToJsonMultiple(Publication.ToBayeuxMultiple(publications));
        }

        /// <summary>
        /// Converts the given JSON string to the corresponding messages.
        /// </summary>
        /// <param name="publicationJsons">The message JSONs to convert.</param>
        /// <returns>The messages that represents the given JSON string.</returns>
        public static Publication[] FromJsonMultiple(string publicationJsons)
        {
            return FromBayeuxMultiple(BayeuxPublication.FromJsonMultiple(publicationJsons));
        }

        internal static BayeuxPublication ToBayeux(Publication publication)
        {
            BayeuxPublication bayeux = new BayeuxPublication();
            bayeux.Channel = publication.Channel;
            // DataJson is already JSON text, so it is passed through as is rather than serialised
            // again.
            bayeux.Data = publication.DataJson;
            bayeux.Error = publication.Error;
            bayeux.Successful = publication.Successful;
            // Uses the same helper pair as FromBayeux so that timestamps survive a round trip.
            bayeux.Timestamp = BayeuxBaseMessage.ConvertDateTimeToString(publication.Timestamp);
            // An empty extension set writes null so that no empty ext object is emitted;
            // Extensions must not be null here.
            bayeux.Ext = publication.Extensions.Count > 0 ? publication.Extensions.ToJson() : null;
            return bayeux;
        }

        internal static Publication FromBayeux(BayeuxPublication bayeuxPublication)
        {
            Publication publication = new Publication();
            publication.Channel = bayeuxPublication.Channel;
            publication.DataJson = bayeuxPublication.Data;
            publication.Successful = bayeuxPublication.Successful;
            // Mirrors ToBayeux, converting the wire timestamp string back with the matching
            // helper.
            publication.Timestamp = BayeuxBaseMessage.ConvertStringToDateTime(bayeuxPublication.Timestamp);
            publication.Extensions = Extensions.FromJson(bayeuxPublication.Ext);
            publication.Error = bayeuxPublication.Error;
            return publication;
        }

        internal static BayeuxPublication[] ToBayeuxMultiple(Publication[] publications)
        {
            // The output array keeps the input order one-to-one; an empty input gives an empty
            // array. A null element makes ToBayeux throw.
            BayeuxPublication[] bayeuxPublications = new BayeuxPublication[publications.Length];
            for (int i = 0; i < publications.Length; i++)
            {
                bayeuxPublications[i] = Publication.ToBayeux(publications[i]);
            }
            return bayeuxPublications;
        }

        internal static Publication[] FromBayeuxMultiple(BayeuxPublication[] bayeuxPublications)
        {
            Publication[] publications = new Publication[bayeuxPublications.Length];
            for (int i = 0; i < bayeuxPublications.Length; i++)
            {
                publications[i] = Publication.FromBayeux(bayeuxPublications[i]);
            }
            return publications;
        }

        internal static Message ToMessage(Publication publication) {
            // Converts by going through both Bayeux types, so any field that is not carried by
            // BayeuxPublication is dropped.
            return Message.FromBayeux(BayeuxPublication.ToMessage(Publication.ToBayeux(publication)));
        }
        internal static Publication FromMessage(Message message) {
            return Publication.FromBayeux(BayeuxPublication.FromMessage(Message.ToBayeux(message)));
        }
        internal static Message[] ToMessages(Publication[] publications) 
        {
            // Runs the same Bayeux route element by element, keeping the order of the array.
            return Message.FromBayeuxMultiple(BayeuxPublication.ToMessages(Publication.ToBayeuxMultiple(publications)));
        }
        internal static Publication[] FromMessages(Message[] messages)
        {
            return Publication.FromBayeuxMultiple(BayeuxPublication.FromMessages(Message.ToBayeuxMultiple(messages)));
        }

        #endregion
    }
}
