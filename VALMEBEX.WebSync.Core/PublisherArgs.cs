namespace VALMEBEX.WebSync.Core
{
	/// <summary>
	/// Encapsulates configuration parameters for the publisher.
	/// </summary>
	public class PublisherArgs : BaseClientArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PublisherArgs"/> class.
		/// </summary>
		public PublisherArgs()
			: this(null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PublisherArgs"/> class.
		/// </summary>
		/// <param name="requestUrl">The request url for publications.</param>
		public PublisherArgs(string requestUrl)
		{
			// Every publisher starts with the default domain key; a null requestUrl is stored as
			// given.
			DomainKey = Constants.DefaultDomainKey;
			RequestUrl = requestUrl;
		}

		/// <summary>
		/// The domain key.
		/// </summary>
		public string DomainKey { get; set; }

		/// <summary>
		/// The publisher source type for an HTTP transfer.
		/// </summary>
		internal override string Source
		{
			// Identifies a publisher as the source of an HTTP transfer.
			get { return "csp"; }
		}
	}
}
