using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Http;

namespace Meldera.Extensibility.ApiClient
{
    [DebuggerDisplay("{" + nameof(Method) + "} - {" + nameof(RequestUri) + "}")]
    public class ApiRequest
    {
        /// <summary>
        /// Header names are case-insensitive, so adding a name again replaces its value.
        /// </summary>
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Every request starts as a GET with these two headers; AddHeader with a blank value
        /// removes them.
        /// </summary>
        public ApiRequest()
        {
            Method = "GET";

            AddHeader("request-type", "api");
            AddHeader("response-type", "application/json");
        }

        /// <summary>
        /// A GET request of a path relative to the resource server's "api/" (or of an absolute URL), with the query
        /// string and headers of <paramref name="apiQueryParams"/> and its division as the leading path segment.
        /// </summary>
        public ApiRequest(string path, ApiQueryParams apiQueryParams = null) : this()
        {
            // The division becomes the leading path segment: division 7 with "assets" gives
            // "7/assets".
            if (apiQueryParams != null && apiQueryParams.DivisionId.HasValue)
                path = apiQueryParams.DivisionId.Value.ToString(CultureInfo.InvariantCulture) + "/" + path;

            RequestUri = new Uri(path + ApplyQueryParams(apiQueryParams), UriKind.RelativeOrAbsolute);
        }

        /// <summary>
        /// A request of an absolute URL, with the query string and headers of <paramref name="apiQueryParams"/>;
        /// with no access token, the client's automatic token is used.
        /// </summary>
        public ApiRequest(HttpMethod method, string url, string accessToken, ApiQueryParams apiQueryParams = null) : this()
        {
            Method = method.Method;
            // Uri(string) accepts only absolute URLs and throws UriFormatException otherwise. The
            // division is not added to the path here.
            RequestUri = new Uri(url + ApplyQueryParams(apiQueryParams));
            AccessToken = accessToken;
        }

        public Uri RequestUri { get; set; }

        public string Method { get; set; }

        public string ContentType { get; set; }

        /// <summary>
        /// How long the request may take.
        /// </summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromMinutes(5);

        /// <summary>
        /// The access token to authorize the request with; null takes the client's automatic token.
        /// </summary>
        internal string AccessToken { get; set; }

        /// <summary>
        /// A blank name is ignored. A blank value removes an existing header; any other value adds
        /// it or replaces it.
        /// </summary>
        public void AddHeader(string name, string value)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return;
            }

            var isBlank = string.IsNullOrWhiteSpace(value);
            if (_headers.ContainsKey(name))
            {
                if (isBlank)
                {
                    _headers.Remove(name);
                }
                else
                {
                    _headers[name] = value;
                }
            }
            else if (!isBlank)
            {
                _headers.Add(name, value);
            }
        }

        /// <summary>
        /// Adds the headers of the query parameters and returns their query string.
        /// </summary>
        private string ApplyQueryParams(ApiQueryParams apiQueryParams)
        {
            if (apiQueryParams == null)
                return string.Empty;

            // These are applied after the default headers, so a header of the same name replaces
            // the default.
            foreach (var header in apiQueryParams.ToCustomHeaders())
                AddHeader(header.Key, header.Value);

            return MelderaApiClient.ToQueryStringUrl(apiQueryParams.ToQueryParams());
        }

        /// <summary>
        /// Returns a copy; changing the list does not change the request.
        /// </summary>
        public List<KeyValuePair<string, string>> GetHeaders()
        {
            return _headers.Select(h => new KeyValuePair<string, string>(h.Key, h.Value)).ToList();
        }

        public string RequestData { get; set; }

        /// <summary>
        /// Creates the HTTP request that sends this request.
        /// </summary>
        public MelderaRequest CreateRequest()
        {
            return new MelderaRequest(this);
        }
    }
}
