using System.Threading.Tasks;

namespace Meldera.Extensibility.ApiClient.BusinessLogic
{
    /// <summary>
    /// Makes API calls from requests built with an HTTP method, a URL and an access token, through the client's pipeline.
    /// </summary>
    internal class ApiCallClient
    {
        private readonly MelderaApiClient _client;

        public ApiCallClient(MelderaApiClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Sends the request, with <paramref name="body"/> as its JSON body when given, and parses the answer.
        /// </summary>
        public async Task<ApiCallResult<T>> MakeApiCallAsync<T>(ApiRequest request, T body = null) where T : class
        {
            // A given body replaces any RequestData already on the request; a null body keeps it.
            if (body != null)
                request.RequestData = SimpleJson.SerializeObject(body);

            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context.
            var data = await _client.SendApiRequestAsync<T>(request).ConfigureAwait(false);
            return new ApiCallResult<T> { Data = data };
        }
    }
}
