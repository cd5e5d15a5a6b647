/*
 * Exception for responses that could not be parsed; it keeps the raw response text in ApiResponse
 * alongside the base exception data.
 */
using System;
using System.Globalization;
using Meldera.Extensibility.ApiClient.Entities;

namespace Meldera.Extensibility.ApiClient.Exceptions
{
   public class MelderaApiParseException : MelderaApiException
   {
      public string ApiResponse { get; private set; }

      /// <summary>
      /// Calls the parameterless base, so only ApiResponse is set and Message is the framework
      /// default.
      /// </summary>
      public MelderaApiParseException(string apiResponse)
      {
         ApiResponse = apiResponse;
      }

      [Obsolete]
      public MelderaApiParseException(string apiResponse, string message) : base(message)
      {
         ApiResponse = apiResponse;
      }

      /// <summary>
      /// ApiResponse is copied from the response body, so it matches the base ResponseData; a null
      /// response leaves both null.
      /// </summary>
      public MelderaApiParseException(ApiRequest request, ApiResponse response, ApiStatusResult apiStatusResult, string message, Exception innerException)
         : base(request, response, apiStatusResult, message, innerException)
      {
         if (response != null)
         {
            ApiResponse = response.ResponseData;
         }            
      }

      public MelderaApiParseException(string apiResponse, string message, Exception iException)
         : base(message, iException)
      {
         ApiResponse = apiResponse;
      }

      /// <summary>
      /// Formats with the invariant culture, so "Bad {0}" with "x" gives the message "Bad x".
      /// </summary>
      public MelderaApiParseException(string apiResponse, string messagefmt, params object[] args)
         : base(string.Format(CultureInfo.InvariantCulture, messagefmt, args))
      {
         ApiResponse = apiResponse;
      }
   }
}
