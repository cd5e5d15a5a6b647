using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Meldera.Extensibility.ApiClient.Exceptions;

namespace Meldera.Extensibility.ApiClient
{
    /// <summary>
    /// Sends one <see cref="ApiRequest"/> over HTTP and reads the answer.
    /// </summary>
    public class MelderaRequest
    {
        private static readonly HttpClient HttpClient = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        private readonly ApiRequest _request;

        internal MelderaRequest(ApiRequest request)
        {
            _request = request;
        }

        /// <summary>
        /// Sends the request (method, headers, content type, body, timeout) and returns the answer.
        /// </summary>
        /// <exception cref="WebException">The server answered with a non-success status; its <see cref="WebException.Response"/> holds the answer.</exception>
        public async Task<ApiResponse> GetResponseAsync()
        {
            using (var message = new HttpRequestMessage(new HttpMethod(_request.Method), _request.RequestUri))
            using (var timeout = new CancellationTokenSource(_request.Timeout))
            {
                foreach (var header in _request.GetHeaders())
                    message.Headers.TryAddWithoutValidation(header.Key, header.Value);

                if (_request.RequestData != null)
                    message.Content = new StringContent(_request.RequestData, Encoding.UTF8, _request.ContentType ?? "application/json");

                using (var response = await HttpClient.SendAsync(message, timeout.Token).ConfigureAwait(false))
                {
                    var apiResponse = new ApiResponse
                    {
                        IsFailure = !response.IsSuccessStatusCode,
                        StatusCode = response.StatusCode,
                        StatusCodeDescription = response.ReasonPhrase,
                        ResponseData = await response.Content.ReadAsStringAsync().ConfigureAwait(false)
                    };

                    if (apiResponse.IsFailure)
                    {
                        throw new WebException("The remote server returned an error: (" + (int)response.StatusCode + ") " + response.ReasonPhrase,
                            null, WebExceptionStatus.ProtocolError, new FailedResponse(apiResponse));
                    }

                    return apiResponse;
                }
            }
        }

        /// <summary>
        /// Sends a request and returns the text of the answer.
        /// </summary>
        /// <exception cref="MelderaApiException">The server refused the request; the exception holds its answer.</exception>
        public static async Task<string> SendRequestAsStringAsync(ApiRequest request)
        {
            try
            {
                var response = await request.CreateRequest().GetResponseAsync().ConfigureAwait(false);
                return response.ResponseData;
            }
            catch (WebException x)
            {
                throw new MelderaApiException(request, GetApiResponse(x), null, x.Message, x);
            }
        }

        /// <summary>
        /// The answer that a <see cref="WebException"/> of <see cref="GetResponseAsync"/> carries, or null.
        /// </summary>
        internal static ApiResponse GetApiResponse(WebException exception)
        {
            var response = exception.Response as FailedResponse;
            return response == null ? null : response.ApiResponse;
        }

        private class FailedResponse : WebResponse
        {
            public FailedResponse(ApiResponse apiResponse)
            {
                ApiResponse = apiResponse;
            }

            public ApiResponse ApiResponse { get; }

            public override Stream GetResponseStream()
            {
                return new MemoryStream(Encoding.UTF8.GetBytes(ApiResponse.ResponseData ?? string.Empty));
            }
        }
    }
}
