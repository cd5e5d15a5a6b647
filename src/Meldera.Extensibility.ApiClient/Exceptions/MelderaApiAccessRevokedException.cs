/*
 * Wraps an existing MelderaApiException as an access-revoked error, keeping its request, API
 * status and HTTP fields and chaining it as the inner exception.
 */
using Meldera.Extensibility.ApiClient.Entities;

namespace Meldera.Extensibility.ApiClient.Exceptions
{
   public class MelderaApiAccessRevokedException : MelderaApiException
   {
      /// <summary>
      /// Rebuilds an ApiResponse from the wrapped HTTP fields so the base constructor copies them
      /// back; if the wrapped exception has a null Request, the base throws ArgumentNullException.
      /// </summary>
      internal MelderaApiAccessRevokedException(MelderaApiException exception)
         : base(
         exception.Request,
         new ApiResponse{StatusCode = exception.HttpStatusCode, StatusCodeDescription = exception.HttpStatusDescription, ResponseData = exception.ResponseData},
         exception.ApiStatus,
         "API server rejected token request: access is revoked. Details: " + exception.Message,
         exception
         ){}
   }
}
