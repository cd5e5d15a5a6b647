namespace Meldera.Extensibility.ApiClient.Exceptions
{
    /// <summary>
    /// The API server answered a request with an error; <see cref="Response"/> holds its answer.
    /// </summary>
    public class ApiResponseException : MelderaApiException
    {
        /// <summary>
        /// Raises the server's failed answer, with its status and body in the message.
        /// </summary>
        public ApiResponseException(ApiResponse response, string message)
            : base(message + ": HTTP " + (int?)response.StatusCode + " " + response.StatusCodeDescription + " " + response.ResponseData)
        {
            // The message reads e.g. "Failed: HTTP 404 Not Found" followed by the body; the int?
            // cast prints the status as a number.
            Response = response;
        }

        /// <summary>
        /// The server's answer: status code, description and body.
        /// </summary>
        public ApiResponse Response { get; private set; }
    }
}
