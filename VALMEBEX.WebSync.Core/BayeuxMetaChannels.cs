using System;

namespace VALMEBEX.WebSync.Core
{
	/// <summary>
	/// Contains string constants for the Bayeux meta channels.
	/// </summary>
	public static class BayeuxMetaChannels
	{
		#region Members

		/// <summary>
		/// The prefix for all meta channels.
		/// </summary>
		public const string MetaPrefix = "/meta/";

		/// <summary>
		/// Establishes a connection and gives the client its ID.
		/// </summary>
		public const string Handshake = "/meta/handshake";

		/// <summary>
		/// Transports a call to start a long-poll operation.
		/// </summary>
		public const string Connect = "/meta/connect";

		/// <summary>
		/// Graceful disconnection.
		/// </summary>
		public const string Disconnect = "/meta/disconnect";

		/// <summary>
		/// Binds records to a client.
		/// </summary>
		public const string Bind = "/meta/bind";

		/// <summary>
		/// Unbinds records from a client.
		/// </summary>
		public const string Unbind = "/meta/unbind";

		/// <summary>
		/// Attains subscription to a specific service channel.
		/// </summary>
		public const string Subscribe = "/meta/subscribe";

		/// <summary>
		/// Concludes subscription to a specific service channel.
		/// </summary>
		public const string Unsubscribe = "/meta/unsubscribe";

		/// <summary>
		/// Encapsulates all CRUD (post) requests.
		/// </summary>
		public const string Post = "/meta/post";

		#endregion

		/// <summary>
		/// Determines whether the channel is a known Bayeux meta channel.
		/// </summary>
		/// <param name="channel">The name of the channel that is being examined.</param>
		public static bool IsMeta(string channel)
		{
			// Any channel under "/meta/" counts, not only the constants above, and that prefix
			// test ignores case. The bare "/meta" (the prefix minus its slash) matches only in
			// exact case. Null is never meta.
			return channel != null && (channel.StartsWith(MetaPrefix, StringComparison.OrdinalIgnoreCase) || channel == MetaPrefix.Substring(0, MetaPrefix.Length - 1));
		}
	}
}
