using System;

namespace VALMEBEX.WebSync.Core
{
	/// <summary>
	/// Provides information following a publication exception.
	/// </summary>
	public abstract class PublisherExceptionArgs : PublisherOutputArgs
	{
		/// <summary>
		/// The exception that was thrown during publication.
		/// </summary>
		public Exception Exception { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="PublisherExceptionArgs"/> class.
		/// </summary>
		protected PublisherExceptionArgs()
		{
		}
	}
}
