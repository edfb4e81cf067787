using System;
using System.Web;

namespace VALMEBEX.WebSync.Core
{
	/// <summary>
	/// Provides access to the core web API.
	/// </summary>
	public abstract class BaseClient
	{
		internal const string InvalidResponseMessage = "Invalid response received from server.";

		/// <summary>
		/// Gets the request url.
		/// </summary>
		public string RequestUrl { get; protected internal set; }

		/// <summary>
		/// Gets the timeout for an HTTP request.
		/// </summary>
		public int RequestTimeout { get; protected internal set; }

		/// <summary>
		/// Gets the domain name associated with every request.
		/// </summary>
		public string DomainName { get; protected internal set; }

		/// <summary>
		/// Gets or sets the number of attempts following a transfer failure.
		/// </summary>
		/// <value>Returns zero by default.</value>
		public int Retries { get; set; }

		/// <summary>
		/// Gets the synchronous mode to be used for issuing HTTP requests.
		/// </summary>
		public bool? Synchronous { get; protected internal set; }

		/// <summary>
		/// Gets or sets the event to be raised when the publication request has been created. Only synchronous calls will be supported. The <see cref="Synchronous"/> property will be ignored.
		/// </summary>
		public SingleCallback<RequestCreatedArgs> OnRequestCreated { get; set; }

		internal HttpTransfer HttpTransfer { get; set; }
		internal string Source { get; set; }

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseClient"/> class.
		/// </summary>
		/// <param name="args"></param>
		protected BaseClient(BaseClientArgs args)
		{
			RequestUrl = args.RequestUrl ?? "http://server.example/request.ashx";
			// Zero or a negative timeout falls back to 15000.
			RequestTimeout = args.RequestTimeout > 0 ? args.RequestTimeout : 15000;
			// A null domain name takes the default before sanitizing, since SanitizeDomainName
			// calls StartsWith and cannot take null.
			DomainName = SanitizeDomainName(args.DomainName ?? Constants.DefaultDomainName);
			Retries = args.Retries;
			Synchronous = args.Synchronous;
			OnRequestCreated = args.OnRequestCreated;
			// Without a supplied transfer, each client gets its own HttpWebRequestTransfer.
			this.HttpTransfer = args.HttpTransfer ?? new HttpWebRequestTransfer();
			Source = args.Source;
		}

		#endregion

		/// <summary>
		/// Prepends http:// if it is missing.
		/// </summary>
		/// <param name="domainName">Domain name.</param>
		/// <returns>Returns the sanitized domain name.</returns>
		public static string SanitizeDomainName(string domainName)
		{
			if (domainName.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
				domainName.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				return domainName;
			}

			return String.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "http://{0}", domainName);
		}

		/// <summary>
		/// Appends a query to the url. If a query already exists, the '&' symbol is used instead of '?'.
		/// </summary>
		/// <param name="url">The url that the query should be appended to.</param>
		/// <param name="key">The query key that should be appended.</param>
		public static string AddQueryToUrl(string url, string key)
		{
			return AddQueryToUrl(url, key, null);
		}

		/// <summary>
		/// Appends a query to the url. If a query already exists, the '&' symbol is used instead of '?'.
		/// </summary>
		/// <param name="url">The url that the query should be appended to.</param>
		/// <param name="key">The query key that should be appended.</param>
		/// <param name="value">The query value that should be appended.</param>
		public static string AddQueryToUrl(string url, string key, string value)
		{
			// verify
			if (String.IsNullOrEmpty(key))
			{
				// An empty or null key leaves the url unchanged, even when the url is null.
				return url;
			}

			// prepare
			if (value == null) { value = String.Empty; }

			// encode s.t. the query string is valid
			key = Uri.EscapeDataString(key);
			// A null value still yields "key=". For example, ("page?x=1", "k", "a b") gives
			// "page?x=1&k=a%20b".
			value = Uri.EscapeDataString(value);

			// append the query
			return
				url
				+ (url.IndexOf("?", StringComparison.OrdinalIgnoreCase) == -1 ? "?" : "&")
				+ key
				+ "="
				+ value
				;
		}

		/// <summary>
		/// Appends the cookieless auto detection query to the url. This is required when initiating a request over cookieless sessions.
		/// </summary>
		/// <remarks>The url is never appended if the query already exists.</remarks>
		/// <param name="url">The url that the query should be appended to.</param>
		public static string AddCookielessAutoDetectToUrl(string url)
		{
			// verify
			if (url != null && url.IndexOf("AspxAutoDetectCookieSupport=1") != -1)
			{
				// Checking first keeps repeated calls from appending the query twice.
				return url;
			}

			// append the query
			return AddQueryToUrl(url, "AspxAutoDetectCookieSupport", "1");
		}

		/// <summary>
		/// Turns a relative URL into an absolute URL by using the current request.
		/// </summary>
		/// <param name="url">URL.</param>
		internal static Uri AbsolutizeUrl(string url)
		{
			Uri uri = null;

			// Absolute input is returned as parsed. Only relative input needs the current request
			// as a base.
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				if (HttpContext.Current == null || 
					HttpContext.Current.Request == null)
				{
					throw new ArgumentException("Relative URLs are invalid without an active HTTP context.");
				}

				if (!Uri.TryCreate(HttpContext.Current.Request.Url, url, out uri))
				{
					// If combining with the request url fails, the Uri constructor is left to
					// throw for the malformed input.
					uri = new Uri(url);
				}
			}

			return uri;
		}

		/// <summary>
		/// Returns the desired synchronous mode given an optional override.
		/// </summary>
		/// <param name="synchronous">Overriding synchronous mode.</param>
		/// <returns>Returns a value indicating whether communication should be synchronous.</returns>
		internal bool CheckSynchronous(bool? synchronous)
		{
			// Precedence is the argument, then the Synchronous property, then asynchronous by
			// default.
			if (synchronous != null)
			{
				return (bool)synchronous;
			}

			if (Synchronous != null)
			{
				return (bool)Synchronous;
			}

			return false;
		}
	}
}
