/*
 * Base exception for API failures, optionally carrying the request, an API status result and the
 * response's HTTP status code, description and body. These properties are set only by
 * constructors, and each overload fills a different subset, leaving the rest null.
 */
using System;
using System.Globalization;
using System.Net;
using Meldera.Extensibility.ApiClient.Entities;

namespace Meldera.Extensibility.ApiClient.Exceptions
{
   public class MelderaApiException : Exception
   {
      public HttpStatusCode? HttpStatusCode { get; private set; }
      public string HttpStatusDescription { get; private set; }
      public string ResponseData { get; private set; }
      public ApiStatusResult ApiStatus { get; private set; }
      public ApiRequest Request { get; private set; }

      public MelderaApiException() { }

      /// <summary>
      /// Uses the status result's Message as the exception message and keeps the whole result in
      /// ApiStatus.
      /// </summary>
      public MelderaApiException(ApiStatusResult apiStatusResult) 
         :base(apiStatusResult.Message) 
      {
         ApiStatus = apiStatusResult;
      }

      /// <summary>
      /// Requires a request; a null response leaves the three HTTP properties null, while the
      /// request and status are still stored.
      /// </summary>
      public MelderaApiException(ApiRequest request, ApiResponse response, ApiStatusResult apiStatusResult, string message, Exception innerException) 
         : base(message, innerException)
      {
         // Checked before any property is set, so a null request throws ArgumentNullException and
         // no exception object is produced.
         if (request == null) 
            throw new ArgumentNullException( "request");

         ApiStatus = apiStatusResult;
         Request = request;

         if (response != null)
         {
            HttpStatusCode  = response.StatusCode;
            HttpStatusDescription = response.StatusCodeDescription;
            ResponseData = response.ResponseData;
         }            
      }

      public MelderaApiException(string message) 
         :base(message) 
      {}

      public MelderaApiException(string message, Exception iException) 
         :base(message, iException){}

      /// <summary>
      /// Formats with the invariant culture, so "Code {0}" with 42 gives "Code 42"; a call with
      /// only one string binds to the plain message overload instead.
      /// </summary>
      public MelderaApiException(string messagefmt, params object[] args) 
         : base(string.Format(CultureInfo.InvariantCulture, messagefmt, args)){}
   }
}
