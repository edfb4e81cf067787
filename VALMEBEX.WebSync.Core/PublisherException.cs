using System;

namespace VALMEBEX.WebSync.Core
{
	/// <summary>
	/// Represents an exceptions specific to a publication.
	/// </summary>
	public class PublisherException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PublisherException"/> class with the specified exception message.
		/// </summary>
		/// <param name="message">The message that describes the exception.</param>
		public PublisherException(string message)
			: base(message)
		{
		}
	}
}
