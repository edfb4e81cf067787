using System;

namespace VALMEBEX.WebSync.Core
{
	/// <summary>
	/// Represents advice that can be sent to the client.
	/// </summary>
	[Serializable]
	class BayeuxAdvice : BayeuxBaseAdvice
	{
		#region Properties

		/// <summary>
		/// Advice that is specific to long-polling communication.
		/// </summary>
		public BayeuxBaseAdvice LongPolling { get; set; }

		/// <summary>
		/// Advice that is specific to callback-polling communication.
		/// </summary>
		public BayeuxBaseAdvice CallbackPolling { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// Serializes the source to JSON.
		/// </summary>
		public new string ToJson()
		{
			// This hides the base ToJson rather than overriding it; a call through a
			// BayeuxBaseAdvice reference runs the base serializer instead.
			return ToJson(this);
		}

		/// <summary>
		/// Serializes the source to JSON.
		/// </summary>
		/// <param name="advice">Source to serialize.</param>
		public static string ToJson(BayeuxAdvice advice)
		{
			return BayeuxSerializer.SerializeAdvice(advice);
		}

		/// <summary>
		/// Deserializes the JSON into a new object instance.
		/// </summary>
		/// <param name="adviceJson">Source to deserialize.</param>
		public static new BayeuxAdvice FromJson(string adviceJson)
		{
			// Hides the base FromJson so the result is typed as the full advice.
			return BayeuxSerializer.DeserializeAdvice(adviceJson);
		}

		#endregion
	}
}
