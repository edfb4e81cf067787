using System;

namespace VALMEBEX.WebSync.Core
{
	/// <summary>
	/// Represents advice that is applicable to the current connection.
	/// </summary>
	[Serializable]
	class BayeuxBaseAdvice : Serializable
	{
		#region Private Members

		private BayeuxReconnectAdvice? _Reconnect;
		private int? _Interval;
		private string[] _Hosts;

		#endregion

		#region Properties

		/// <summary>
		/// Provides a hint to the client as to how the server would like the next connect request to be issued.
		/// </summary>
		public BayeuxReconnectAdvice? Reconnect
		{
			get
			{
				return _Reconnect;
			}
			set
			{
				_Reconnect = value;
				// Every setter marks the object dirty, even when the value is unchanged, so it no
				// longer matches its Serialized JSON.
				IsDirty = true;
			}
		}
		
		/// <summary>
		/// Provides an indication of how long the client should wait before the next connect request is issued. The value must be zero or greater.
		/// </summary>
		/// <remarks>This does not affect any outstanding connect request.</remarks>
		public int? Interval 
		{
			get
			{
				return _Interval;
			}
			set
			{
				// No range check is made here, so keeping the value zero or greater is up to the
				// caller.
				_Interval = value;
				IsDirty = true;
			}
		}

		/// <summary>
		/// Provides an indication that the list of possible servers has been updated. This should be followed during failure scenarios.
		/// </summary>
		public string[] Hosts
		{
			get
			{
				return _Hosts;
			}
			set
			{
				// The array reference itself is stored; changing its elements later does not set
				// IsDirty.
				_Hosts = value;
				IsDirty = true;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Serializes the source to JSON.
		/// </summary>
		public string ToJson()
		{
			// Non-virtual, so a BayeuxAdvice held as this type serializes through
			// SerializeBaseAdvice.
			return ToJson(this);
		}

		/// <summary>
		/// Serializes the source to JSON.
		/// </summary>
		/// <param name="baseAdvice">Source to serialize.</param>
		public static string ToJson(BayeuxBaseAdvice baseAdvice)
		{
			return BayeuxSerializer.SerializeBaseAdvice(baseAdvice);
		}

		/// <summary>
		/// Deserializes the JSON into a new object instance.
		/// </summary>
		/// <param name="baseAdviceJson">Source to deserialize.</param>
		public static BayeuxBaseAdvice FromJson(string baseAdviceJson)
		{
			return BayeuxSerializer.DeserializeBaseAdvice(baseAdviceJson);
		}

		#endregion
	}
}
