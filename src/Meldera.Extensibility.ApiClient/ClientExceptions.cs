using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Meldera.Extensibility.ApiClient.Entities;

namespace Meldera.Extensibility.ApiClient
{
	/// <summary>
	/// Exception thrown when attempted synchronous API operations are called from the main or UI thread.
	/// </summary>
	public class AwaitMainThreadException : Exception
	{
		/// <summary>
		/// Constructs the exception.
		/// </summary>
		public AwaitMainThreadException()
			: base("Synchronous API operations may not be performed on the main or UI threads. Consider using asynchronous API operations.")
		{
			// nothing to do
		}
	}

	/// <summary>
	/// Exception thrown when the Meldera API returns an error (in the form of an HTTP status code that is not success).
	/// </summary>
	public class ClientException : WebException
	{
		/// <summary>
		/// Constructs the exception.
		/// </summary>
		/// <param name="message">Exception message.</param>
		/// <param name="responseDetail">Error response entity.</param>
		public ClientException(string message, ErrorDetails responseDetail)
			: base(message)
		{
			// Kept as given, so it may be null. As a WebException, this also reaches handlers that
			// catch WebException, which must cast to read this entity.
			this.ResponseDetail = responseDetail;
		}

		/// <summary>
		/// Error response entity.
		/// </summary>
		public ErrorDetails ResponseDetail { get; private set; }
	}
}
