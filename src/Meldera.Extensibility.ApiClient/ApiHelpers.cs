/*
 * Turns typed API calls into ApiRequest objects and sends them. Each public helper only picks the
 * HTTP method and the result type, then hands off to SendAsync. SendAsync builds the request from
 * the builder's path and query parameters plus the bearer token, and serializes any body to JSON.
 * It then calls ApiCallClient.MakeApiCallAsync and unwraps Data. Writes without a result still
 * parse the answer as ApiStatusResult, but return it behind a plain Task.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Meldera.Extensibility.ApiClient.BusinessLogic;
using Meldera.Extensibility.ApiClient.Entities;

namespace Meldera.Extensibility.ApiClient
{
    /// <summary>
    /// Sends requests addressed by an <see cref="ApiUriBuilder"/> through an <see cref="ApiCallClient"/>.
    /// Writes without a result check the server's <see cref="ApiStatusResult"/>.
    /// </summary>
    internal static class ApiHelpers
    {
        public static Task<T> HttpGetJsonAsync<T>(ApiCallClient client, ApiUriBuilder uriBuilder, string accessToken) where T : class
        {
            return SendAsync<T>(client, uriBuilder, HttpMethod.Get, null, accessToken);
        }

        public static Task HttpPostAsync(ApiCallClient client, ApiUriBuilder uriBuilder, string accessToken)
        {
            // No body is given, so SendAsync leaves RequestData unset for this request.
            return SendAsync<ApiStatusResult>(client, uriBuilder, HttpMethod.Post, null, accessToken);
        }

        public static Task HttpPostAsync(ApiCallClient client, ApiUriBuilder uriBuilder, object body, string accessToken)
        {
            return SendAsync<ApiStatusResult>(client, uriBuilder, HttpMethod.Post, body, accessToken);
        }

        /// <summary>
        /// TIn only types the parameter; the body reaches SendAsync as object, and Newtonsoft.Json
        /// serializes it by its runtime type.
        /// </summary>
        public static Task<TOut> HttpPostJsonAsync<TIn, TOut>(ApiCallClient client, ApiUriBuilder uriBuilder, TIn body, string accessToken) where TOut : class
        {
            return SendAsync<TOut>(client, uriBuilder, HttpMethod.Post, body, accessToken);
        }

        public static Task HttpPutAsync(ApiCallClient client, ApiUriBuilder uriBuilder, object body, string accessToken)
        {
            return SendAsync<ApiStatusResult>(client, uriBuilder, HttpMethod.Put, body, accessToken);
        }

        public static Task<TOut> HttpPutJsonAsync<TIn, TOut>(ApiCallClient client, ApiUriBuilder uriBuilder, TIn body, string accessToken) where TOut : class
        {
            return SendAsync<TOut>(client, uriBuilder, HttpMethod.Put, body, accessToken);
        }

        private static async Task<T> SendAsync<T>(ApiCallClient client, ApiUriBuilder uriBuilder, HttpMethod method, object body, string accessToken) where T : class
        {
            // HttpMethod.Method supplies the method string, for example "POST", that
            // MelderaRequest later turns back into an HttpMethod.
            var request = new ApiRequest(uriBuilder.Path, uriBuilder.QueryParams) { Method = method.Method, AccessToken = accessToken };
            // The body is serialized here, so MakeApiCallAsync is called without its own body
            // argument; passing both would overwrite this JSON.
            if (body != null)
                request.RequestData = SimpleJson.SerializeObject(body);

            var result = await client.MakeApiCallAsync<T>(request).ConfigureAwait(false);
            // Only the parsed Data leaves this method; the ApiCallResult wrapper is dropped.
            return result.Data;
        }
    }
}
