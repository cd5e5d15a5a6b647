/*
 * Core of an HTTP API client. It checks the client's credentials when the client is built, builds
 * requests that carry a bearer token, and sends them with a timeout and an optional HTTPS rule.
 * Each send is timed, logged and reported to the RequestCompleted callback. The public
 * Get/Post/Put methods build requests with PrepareGetRequest or PrepareRequest and send them
 * through SendRequestAsync. GET calls and SendApiRequestAsync go through ReadResponseAsync, which
 * also returns "not found" answers instead of raising them. When a request has no token, it falls
 * back to GetValidAccessTokenAsync, which works with the token updater that
 * EnableAutomaticTokensManagement installs. Relative API paths resolve against the resource server
 * URL that InitializeDataUrls builds in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Globalization;
using System.Runtime.ExceptionServices;
using Meldera.Extensibility.ApiClient.BusinessLogic;
using Meldera.Extensibility.ApiClient.Entities;
using Meldera.Extensibility.ApiClient.Exceptions;
using Meldera.Extensibility.ApiClient.Internals;
using Meldera.Extensibility.ApiClient.Utilities;

namespace Meldera.Extensibility.ApiClient
{
    using Delegates;

    public partial class MelderaApiClient
    {
        #region Properties

        /// <summary>
        /// Returns the server description fixed in the constructor; it is never null, because a
        /// missing description is replaced by the default one there.
        /// </summary>
        protected internal MelderaApiServerDescription ServerDescription
        {
            get { return _serverDescription; }
        }

        public MelderaClientType ClientType
        {
            get { return _clientType; }
        }

        public string ClientIdentifier
        {
            get { return _clientIdentifier; }
        }

        public string ClientSecret
        {
            get { return _clientSecret; }
        }

        /// <summary>
        /// When false, SendRequestAsync refuses any request whose URI scheme is not https, before
        /// anything is sent.
        /// </summary>
        public bool RelaxSslRequirements { get; set; }

        [Obsolete("Please use RequestCompleted event instead")]
        public IResponseDataLogger ResponseDataLogger { get; set; }

        public TimeSpan Timeout
        {
            get { return _timeout; }
            // A zero or negative value falls back to five minutes, so TimeSpan.Zero or -1s both
            // store 00:05:00; SendRequestAsync copies this value onto every request it sends.
            set { _timeout = value.TotalMilliseconds <= 0 ? TimeSpan.FromMinutes(5) : value; }
        }

        /// <summary>
        /// Callback raised after each send attempt, on success and on failure, with the request and
        /// whatever response was read; it is a public field, so it can be replaced as well as added
        /// to.
        /// </summary>
        public EventHandler<ApiRequestCompletedEventArgs> RequestCompleted;

        #endregion

        #region Constants

        private const string HttpsConnectionRequired =
            "HTTPS connection to the API server is required. You can disable this behavior with RelaxSslRequirements properly, but it is not recommended as sensitive data will be passed over insecure communication channel";

        private const string FailedToParseResponseError =
            "Failed to parse an API response. Please see ApiResponse property and InnerException for details";

        private const string MethodIsNotAllowedPrivateM2MWeb = "This method is not allowed for PrivateM2M and Web plugins";

        #endregion

        #region  Fields

        /// <summary>
        /// Initialised to five minutes so the value is valid even before the constructor assigns
        /// Timeout.
        /// </summary>
        private TimeSpan _timeout = TimeSpan.FromMinutes(5);

        private readonly AsyncLock _tokenLocker = new AsyncLock();
        private readonly string _clientIdentifier;
        private readonly string _clientSecret;
        private readonly IClientTimeProvider _clientTimeProvider;
        /// <summary>
        /// Volatile because SetLogger can swap the logger while requests are being logged on other
        /// threads; Log reads it once into a local.
        /// </summary>
        private volatile IApiClientLogger _logger;
        private readonly MelderaApiServerDescription _serverDescription;
        private readonly MelderaClientType _clientType;
        private AccessRevokedDelegate _accessRevokedDelegate;
        /// <summary>
        /// Null unless automatic token management is on; IsAutomaticTokensManagementEnabled is just
        /// a null test on this field.
        /// </summary>
        private TokenUpdater _tokenUpdater;
        /// <summary>
        /// Maps each ApiMethods value to a path under the resource server's "api/" root; filled
        /// once by InitializeDataUrls.
        /// </summary>
        private Dictionary<ApiMethods, string> _dataUrls;
        /// <summary>
        /// Base URL ending in "api/", to which SendApiRequestAsync appends relative request paths.
        /// </summary>
        private string _resourceServerUrl;
        private readonly ApiCallClient _newClient;
        /// <summary>
        /// Refers to the same ApiCallClient instance as _newClient, so both fields share one
        /// object.
        /// </summary>
        private readonly ApiCallClient _locationClient;

        #endregion

        #region Constructor

        public MelderaApiClient(MelderaClientType clientType, string clientIdentifier, string clientSecret,
            MelderaApiServerDescription apiServerDescription = null)
        {
            // The default description is taken before argument checks, so it is in place even if a
            // check below throws.
            _serverDescription = apiServerDescription ?? MelderaApiServerDescription.GetDefault();

            if (string.IsNullOrWhiteSpace(clientIdentifier))
                throw new ArgumentException("Client identifier is empty", "clientIdentifier");

            if (string.IsNullOrWhiteSpace(clientSecret))
                throw new ArgumentException("Client secret is empty", "clientSecret");

            // Enum.IsDefined rejects numeric casts such as (MelderaClientType)99 that match no
            // named member.
            if (!Enum.IsDefined(typeof (MelderaClientType), clientType))
                throw new ArgumentException("Unknown application type", "clientType");

            // Set through the property so the non-positive fallback rule also applies here.
            Timeout = TimeSpan.FromMinutes(5);

            _clientType = clientType;
            _clientIdentifier = clientIdentifier;
            _clientSecret = clientSecret;
            _clientTimeProvider = new ClientTimeProvider();
            // The ApiCallClient receives this instance while the constructor is still running;
            // _clientType and the credentials are assigned above so they are already set.
            _newClient = new ApiCallClient(this);
            _locationClient = _newClient;

            // Must run after _serverDescription is set, because it reads
            // ServerDescription.ResourceServerUri.
            InitializeDataUrls();
        }

        #endregion

        #region Logs

        protected internal void LogInfo(string text)
        {
            Log(text, ApiLogLevel.Info);
        }

        internal void SetLogger(IApiClientLogger logger)
        {
            _logger = logger;
        }

        private void Log(string text, ApiLogLevel logLevel = ApiLogLevel.Info)
        {
            // The logger is read once into a local so a concurrent SetLogger(null) between the
            // null test and the call cannot cause a NullReferenceException.
            var log = _logger;

            if (log != null)
            {
                log.Log(text, logLevel);
            }
        }

        #endregion

        #region Data processing

        protected async Task AuthorizeRequestAsync(ApiRequest request, string accessToken = null)
        {
            // A null, empty or whitespace token is replaced by the one from
            // GetValidAccessTokenAsync, so callers can leave the token out when automatic
            // management is on.
            if (string.IsNullOrWhiteSpace(accessToken))
                accessToken = await GetValidAccessTokenAsync().ConfigureAwait(false);
            request.AddHeader("Authorization", "Bearer " + accessToken);
        }

        private ApiRequest GetAuthorizedRequest(string url, string accessToken)
        {
            // new Uri(url) throws UriFormatException for a relative or malformed string, so url
            // must be absolute here.
            var req = new ApiRequest { RequestUri = new Uri(url) };
            req.AddHeader("Authorization", "Bearer " + accessToken);
            return req;
        }

        protected async Task<ApiResponse> SendRequestAsync(ApiRequest request, bool expectApiStatusResult = false)
        {
            // Each request gets the client's current Timeout at send time, so changing Timeout
            // affects only later sends.
            request.Timeout = Timeout;

            if (RelaxSslRequirements == false)
            {
                if (request.RequestUri.Scheme != "https") throw new MelderaApiException(HttpsConnectionRequired);
            }

            ApiResponse resp = null;
            // The stopwatch covers only request creation and the response read, not the HTTPS
            // check above.
            Stopwatch sw = new Stopwatch();

            try
            {
                sw.Start();

                var req = request.CreateRequest();
                resp = await req.GetResponseAsync().ConfigureAwait(false);

                sw.Stop();

                string text = String.Format("{0} to {1} HTTP {2}: {3} bytes, {4:F2}ms (milliseconds)",
                    request.Method, request.RequestUri, resp.StatusCode, resp.ResponseData.Length,
                    sw.Elapsed.TotalMilliseconds);

                LogInfo(text);
            }
            catch (Exception x)
            {
                sw.Stop();

                string text = String.Format("Request to {0}: Exception {1}, {2:F2}ms (milliseconds)",
                    request.RequestUri, x.Message, sw.Elapsed.TotalMilliseconds);

                LogInfo(text);

                // resp is normally still null here, because GetResponseAsync threw before
                // assigning it, so handlers receive a null Response on failure.
                if (RequestCompleted != null) OnRequestCompleted(request, resp);
                // A bare throw rethrows the original exception with its stack, so
                // ReadResponseAsync can still catch WebException.
                throw;
            }

            // Reached only on success, so handlers get both the request and the completed
            // response.
            if (RequestCompleted != null) OnRequestCompleted(request, resp);

            return resp;
        }

        /// <summary>
        /// Sends a request and returns the answer; a not-found answer is returned too, any other failure is raised.
        /// </summary>
        private async Task<ApiResponse> ReadResponseAsync(ApiRequest request)
        {
            // Only WebException is handled here; other exceptions from SendRequestAsync, such as
            // the HTTPS check, reach the caller unchanged.
            ApiResponse resp;

            try
            {
                resp = await SendRequestAsync(request).ConfigureAwait(false);
            }
            catch (WebException ex)
            {
                // Yields the error answer carried by the exception, or rethrows when there is
                // none.
                resp = HandleHttpWebException(ex);
                // A blank body with status 404 is returned. A blank body with any other status,
                // such as 500, throws. A body holding a valid "No result found." object is
                // returned whatever the status. Any other body throws ApiResponseException
                // wrapping the response.
                if (!IsNotFoundResponse(resp.ResponseData) || (string.IsNullOrWhiteSpace(resp.ResponseData) && resp.StatusCode != HttpStatusCode.NotFound))
                    throw new ApiResponseException(resp, "Failed to get data");
            }

            // Runs for normal answers and for accepted not-found answers alike, feeding the
            // obsolete ResponseDataLogger.
            LogResponseData(resp.ResponseData);

            return resp;
        }

        /// <summary>
        /// Reads the failed answer that a request's <see cref="WebException"/> carries; with no answer at all, the failure is raised.
        /// </summary>
        private static ApiResponse HandleHttpWebException(WebException ex)
        {
            var resp = MelderaRequest.GetApiResponse(ex);
            // ExceptionDispatchInfo keeps the original stack trace; the return below is still
            // needed because the compiler cannot see that Throw never returns.
            if (resp == null) ExceptionDispatchInfo.Capture(ex).Throw();
            return resp;
        }

        /// <summary>
        /// Sends a request of the other request styles: a path relative to "api/" is resolved against the resource
        /// server and the request is authorized (with the automatic token when it has none).
        /// </summary>
        internal async Task<ApiResponse> SendApiRequestAsync(ApiRequest request)
        {
            // Relative URIs are appended as written via OriginalString, so "Assets/42" becomes
            // "<resource server>/api/Assets/42"; absolute URIs are left untouched.
            if (!request.RequestUri.IsAbsoluteUri)
                request.RequestUri = new Uri(_resourceServerUrl + request.RequestUri.OriginalString);

            // The request's own AccessToken is used when set; otherwise AuthorizeRequestAsync
            // fetches the automatic token.
            await AuthorizeRequestAsync(request, request.AccessToken).ConfigureAwait(false);
            return await ReadResponseAsync(request).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends a request as <see cref="SendApiRequestAsync(ApiRequest)"/> does and parses the answer.
        /// </summary>
        internal async Task<T> SendApiRequestAsync<T>(ApiRequest request) where T : class
        {
            var response = await SendApiRequestAsync(request).ConfigureAwait(false);
            return ParseAnswer<T>(request, response);
        }

        /// <summary>
        /// Checks an <see cref="ApiStatusResult"/> answer when one is expected, else parses the answer as <typeparamref name="T"/>.
        /// </summary>
        private T ParseAnswer<T>(ApiRequest request, ApiResponse response) where T : class
        {
            if (typeof(T) == typeof(ApiStatusResult))
            {
                HandleApiStatusResult(request, response);
                // For ApiStatusResult the caller receives null after HandleApiStatusResult has
                // checked the response; no parsed object is produced.
                return default(T);
            }

            return ParseJson<T>(request, response);
        }

        private ApiRequest PrepareGetRequest(string accessToken, string url, string id,
            Dictionary<string, string> queryParams, Dictionary<string, string> customHeaders)
        {
            // The url is checked before the token, so an empty url is reported even when the token
            // is also missing.
            if (string.IsNullOrWhiteSpace(url)) throw new ArgumentException("Url is empty", "url");
            if (string.IsNullOrWhiteSpace(accessToken)) throw new ArgumentException("Access token is empty", "accessToken");

            string finalUrl;
            // The url is copied unchanged only when both id and queryParams are null; an empty id
            // or an empty dictionary still takes the branch below and also leaves it unchanged.
            if (id == null && queryParams == null)
            {
                finalUrl = url;
            }
            else
            {
                // The id goes in before the query string. With id "42" and queryParams {top: 10},
                // the result is AddUrlId(url, "42") followed by "?top=10". A blank id is skipped.
                string idAppend = !string.IsNullOrWhiteSpace(id) ? AddUrlId(url, id) : url;
                string queryStringUrl = ToQueryStringUrl(queryParams);
                finalUrl = idAppend + queryStringUrl;
            }
            var request = GetAuthorizedRequest(finalUrl, accessToken);
            // Custom headers are added after the Authorization header, so the request carries
            // both.
            if (customHeaders != null)
            {
                foreach (var header in customHeaders)
                    request.AddHeader(header.Key, header.Value);
            }
            request.Method = "GET";

            return request;
        }

        protected static string ToPostDataHtml(Dictionary<string, string> nvc)
        {
            // Builds form-encoded body text without a leading '?', unlike ToQueryStringUrl; null
            // or empty input gives an empty string.
            if (nvc == null || nvc.Count == 0)
                return string.Empty;

            var list = new List<string>(nvc.Count);
            list.AddRange(
                nvc.Select(item => string.Format("{0}={1}", WebUtility.UrlEncode(item.Key), WebUtility.UrlEncode(item.Value))));

            return string.Join("&", list);
        }

        protected internal static string ToQueryStringUrl(Dictionary<string, string> nvc)
        {
            // Null or empty input yields an empty string, so callers can append the result
            // unconditionally.
            if (nvc == null || nvc.Count == 0)
                return string.Empty;

            var list = new List<string>(nvc.Count);
            list.AddRange(
                nvc.Select(item => string.Format("{0}={1}", Uri.EscapeDataString(item.Key), Uri.EscapeDataString(item.Value))));

            return "?" + string.Join("&", list);
        }

        #endregion

        #region Methods to invoke API
        #region GetAsync
        /// <summary>
        /// Turns ApiQueryParams into query parameters and headers and formats a numeric id with the
        /// invariant culture, so 1234 stays "1234" whatever the thread culture.
        /// </summary>
        public ConfiguredTaskAwaitable<string> GetAsync(string accessToken, string url, long? id = null, ApiQueryParams apiQueryParams = null)
        {
            Dictionary<string, string> queryParams = null, customHeaders = null;
            if (apiQueryParams != null)
            {
                queryParams = apiQueryParams.ToQueryParams();
                customHeaders = apiQueryParams.ToCustomHeaders();
            }
            var idString = id.HasValue ? id.Value.ToString(CultureInfo.InvariantCulture) : null;
            return GetAsync(accessToken, url, idString, queryParams, customHeaders);
        }

        public ConfiguredTaskAwaitable<string> GetAsync(string accessToken, string url, string id = null, ApiQueryParams apiQueryParams = null)
        {
            Dictionary<string, string> queryParams = null, customHeaders = null;
            if (apiQueryParams != null)
            {
                queryParams = apiQueryParams.ToQueryParams();
                customHeaders = apiQueryParams.ToCustomHeaders();
            }
            return GetAsync(accessToken, url, id, queryParams, customHeaders);
        }

        public ConfiguredTaskAwaitable<string> GetAsync(string accessToken, string url, string id = null, Dictionary<string, string> queryParams = null, Dictionary<string, string> customHeaders = null)
        {
            // ConfigureAwait(false) here means a caller's await does not resume on the captured
            // synchronization context.
            return GetAsyncImpl(accessToken, url, id, queryParams, customHeaders).ConfigureAwait(false);
        }

        /// <summary>
        /// Unlike the generic GetAsync, a blank token is not replaced automatically here;
        /// PrepareGetRequest rejects it with ArgumentException.
        /// </summary>
        private async Task<string> GetAsyncImpl(string accessToken, string url, string id = null, Dictionary<string, string> queryParams = null, Dictionary<string, string> customHeaders = null)
        {
            var request = PrepareGetRequest(accessToken, url, id, queryParams, customHeaders);
            // Uses ReadResponseAsync, so a not-found answer returns its body (possibly empty)
            // instead of throwing.
            var resp = await ReadResponseAsync(request).ConfigureAwait(false);

            return resp.ResponseData;
        }

        public Task<T> GetAsync<T>(string accessToken, string url, long? id = null, ApiQueryParams apiQueryParams = null) where T : class
        {
            return GetAsyncImpl<T>(accessToken, url, id, apiQueryParams);
        }

        private async Task<T> GetAsyncImpl<T>(string accessToken, string url, long? id = null, ApiQueryParams apiQueryParams = null) where T : class
        {
            Dictionary<string, string> queryParams = null, customHeaders = null;
            if (apiQueryParams != null)
            {
                queryParams = apiQueryParams.ToQueryParams();
                customHeaders = apiQueryParams.ToCustomHeaders();
            }
            var idString = id.HasValue ? id.Value.ToString(CultureInfo.InvariantCulture) : null;
            // The token fallback happens before PrepareGetRequest, whose blank-token check would
            // otherwise throw.
            if (string.IsNullOrWhiteSpace(accessToken))
                accessToken = await GetValidAccessTokenAsync().ConfigureAwait(false);

            var request = PrepareGetRequest(accessToken, url, idString, queryParams, customHeaders);
            // The request is built first and passed to ParseAnswer along with the answer, so
            // parsing can refer back to it.
            return ParseAnswer<T>(request, await ReadResponseAsync(request).ConfigureAwait(false));
        }
        #endregion

        #region PostAsync
        public ConfiguredTaskAwaitable<string> PostAsync(string accessToken, string url, string json)
        {
            return PostAsyncImpl(accessToken, url, json).ConfigureAwait(false);
        }

        private async Task<string> PostAsyncImpl(string accessToken, string url, string json)
        {
            var request = PrepareRequest(accessToken, url, json, RequestMethod.Post);
            // Sent through SendRequestAsync directly, not ReadResponseAsync, so a WebException,
            // including a not-found answer, reaches the caller as is and ResponseDataLogger is not
            // called.
            var resp = await SendRequestAsync(request).ConfigureAwait(false);
            return resp.ResponseData;
        }

        public Task<T> PostAsync<T>(string accessToken, string url, object obj = null) where T : class
        {
            // Unlike the string overloads, this one passes the object and method on to SendAsync.
            return SendAsync<T>(accessToken, url, obj, RequestMethod.Post);
        }

        public ConfiguredTaskAwaitable<string> PostAsync(string accessToken, string url, object obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            // Serialized with SimpleJson directly rather than through Serialize, so no
            // serialization timing is logged.
            var json = SimpleJson.SerializeObject(obj);
            return PostAsync(accessToken, url, json);
        }
        #endregion

        #region PutAsync
        public ConfiguredTaskAwaitable<string> PutAsync(string accessToken, string url, string json)
        {
            return PutAsyncImpl(accessToken, url, json).ConfigureAwait(false);
        }

        private async Task<string> PutAsyncImpl(string accessToken, string url, string json)
        {
            var request = PrepareRequest(accessToken, url, json, RequestMethod.Put);
            // As with POST, failures come from SendRequestAsync unchanged, with no not-found
            // handling.
            var resp = await SendRequestAsync(request).ConfigureAwait(false);
            return resp.ResponseData;
        }

        public ConfiguredTaskAwaitable<string> PutAsync(string accessToken, string url, object obj)
        {
            // A null object is rejected here, whereas the generic PostAsync<T> accepts a null
            // body.
            if (obj == null)
                throw new ArgumentNullException("obj");

            var json = SimpleJson.SerializeObject(obj);
            return PutAsync(accessToken, url, json);
        }

        #endregion

        #region DeleteAsync

        private ApiRequest PrepareRequest(string accessToken, string url, string json, RequestMethod method)
        {
            // Only a null or empty token is rejected here; the token check comes before the url
            // check.
            if (string.IsNullOrEmpty(accessToken)) throw new ArgumentException("Access token is empty", "accessToken");
            if (string.IsNullOrWhiteSpace(url)) throw new ArgumentException("Url is empty", "url");

            var request = GetAuthorizedRequest(url, accessToken);
            switch (method)
            {
                case RequestMethod.Delete:
                    request.Method = "DELETE";
                    break;
                case RequestMethod.Post:
                    request.Method = "POST";
                    break;
                case RequestMethod.Put:
                    request.Method = "PUT";
                    break;
                // Any other RequestMethod value, such as one meant for GET, is refused; GET
                // requests go through PrepareGetRequest instead.
                default:
                    throw new MelderaApiException("Invalid request method type: " + method);
            }

            // The JSON is stored as given, so a null json leaves the request without body data.
            request.RequestData = json;

            return request;
        }

        #endregion
        #endregion

        #region Automatic Tokens Management

        public void EnableAutomaticTokensManagement(ITokensStorage tokensStorage, uint minimumTokenLifetimeSeconds = 30, AccessRevokedDelegate accessRevokedDelegate = null)
        {
            if (tokensStorage == null) throw new ArgumentNullException("tokensStorage");
            // The revocation callback is accepted only for client types other than PrivateClient
            // and WebPlugin; the check runs before any state changes, so a rejected call keeps the
            // previous setup.
            if ((ClientType == MelderaClientType.PrivateClient || ClientType == MelderaClientType.WebPlugin) &&
                accessRevokedDelegate != null)
            {
                throw new ArgumentException("accessRevokedDelegate can be used only with External applications");
            }

            // A second call replaces the previous updater, dropping its state; the unsigned
            // seconds value cannot be negative, and 30 gives a 00:00:30 minimum lifetime.
            _tokenUpdater = new TokenUpdater(tokensStorage, _clientTimeProvider, new ClientStopwatch(),
                TimeSpan.FromSeconds(minimumTokenLifetimeSeconds), ClientType);

            _accessRevokedDelegate = accessRevokedDelegate;
        }

        public void DisableAutomaticTokensManagement()
        {
            // Setting the updater to null leaves _accessRevokedDelegate as it was; a later Enable
            // call overwrites it.
            _tokenUpdater = null;
        }

        public bool IsAutomaticTokensManagementEnabled
        {
            get { return _tokenUpdater != null; }
        }

        public async Task<string> GetAutomaticAccessTokenAsync()
        {
            return await GetValidAccessTokenAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Chooses how a replacement token is obtained, based on the client type and the token
        /// already held.
        /// </summary>
        private Task<MelderaAccessToken> CreateNewAccessTokenAsync(MelderaAccessToken existentToken)
        {
            if (ClientType == MelderaClientType.PrivateClient)
            {
                // Private clients obtain a token from the credentials alone, so no stored token is
                // needed.
                return GetAccessTokenAsync(default(long?));
            }

            if (existentToken == null)
            {
                // Every client type other than PrivateClient needs a previously stored token to
                // derive a new one.
                throw new MelderaApiException("Tokens storage doesn't have existent token. It is required for your application type. Please get token first and put it to storage for further automatic management");
            }

            if (ClientType == MelderaClientType.WebPlugin)
            {
                // We don't have refresh token in this case
                return GetAccessTokenAsync(existentToken.GetApiRootDivisionId());
            }

            // Refresh token is used. We have it in the existent token
            return GetAccessTokenAsync(existentToken.RefreshToken);
        }

        #endregion

        #region Helpers

        [Obsolete]
        private void LogResponseData(string data)
        {
            // The property is read once into a local so a concurrent change cannot null it between
            // the check and the call.
            var logger = ResponseDataLogger;

            if (logger != null)
            {
                logger.LogResponseData(data);
            }
        }

        private void OnRequestCompleted(ApiRequest request, ApiResponse response)
        {
            // Copies the delegate field once so a handler list changed on another thread cannot
            // become null between the check and the invocation.
            var requestCompleted = RequestCompleted;

            if (requestCompleted != null)
            {
                requestCompleted(this, new ApiRequestCompletedEventArgs
                {
                    Request = request,
                    Response = response
                });
            }
        }

        private void InitializeDataUrls()
        {
            _resourceServerUrl = ServerDescription.ResourceServerUri.ToString();
            if (!_resourceServerUrl.EndsWith("/")) _resourceServerUrl += "/";
            _resourceServerUrl += "api/";

            // Several keys share a path, such as AssetsGet and AssetsUpdatePost both mapping to
            // "Assets"; entries containing {0} are format templates that need a value inserted
            // before use.
            _dataUrls = new Dictionary<ApiMethods, string>
            {
                { ApiMethods.Alerts, "Alerts" },
                { ApiMethods.AssetAttributes, "Assets/{0}/Attributes" },
                { ApiMethods.AssetGroups, "assetgroups" },
                { ApiMethods.AssetsAttributes, "Assets/Attributes" },
                { ApiMethods.AssetsGet, "Assets" },
                { ApiMethods.AssetsUpdateHourmeter, "Assets/{0}/setvirtualhourmeter" },
                { ApiMethods.AssetsUpdateOdometer, "Assets/{0}/setvirtualodometer" },
                { ApiMethods.AssetsUpdatePost, "Assets" },
                { ApiMethods.AttributeDefinitions, "AttributeDefinitions" },
                { ApiMethods.ConvertLocalToUtc, "proc/ConvertLocalToUtc" },
                { ApiMethods.ConvertUtcToLocal, "proc/ConvertUtcToLocal" },
                { ApiMethods.DeleteAttributeDefinition, "AttributeDefinitions/{0}" },
                { ApiMethods.Division, "divisions" },
                { ApiMethods.DivisionAttributes, "Divisions/{0}/Attributes" },
                { ApiMethods.DivisionsAttributes, "Divisions/Attributes" },
                { ApiMethods.DriverAttributes, "Drivers/{0}/Attributes" },
                { ApiMethods.DriverGroups, "drivergroups" },
                { ApiMethods.DriverLogs, "DriverLogs" },
                { ApiMethods.DriverLogsLatest, "DriverLogs/Latest" },
                { ApiMethods.DriverLogsPost, "DriverLogs" },
                { ApiMethods.Drivers, "Drivers" },
                { ApiMethods.DriversAttributes, "Drivers/Attributes" },
                { ApiMethods.GeofenceAnalytics, "GeofenceAnalytics" },
                { ApiMethods.GeofencesGet, "Geofences" },
                { ApiMethods.GeofenceAttributes, "Geofences/{0}/Attributes" },
                { ApiMethods.GeofencesAttributes, "Geofences/Attributes" },
                { ApiMethods.Ifta, "ifta" },
                { ApiMethods.IncomingMessages, "Messages/Incoming" },
                { ApiMethods.IncomingMessagesUpdatePost, "messages/incoming" },
                { ApiMethods.LoneWorkerCheckIn, "LoneWorker/{0}/CheckIn" },
                { ApiMethods.LoneWorkerCheckOut, "LoneWorker/{0}/CheckOut" },
                { ApiMethods.NotificationsSettings, "NotificationsSettings" },
                { ApiMethods.NotificationsSubscription, "NotificationsSubscription" },
                { ApiMethods.OutgoingMessages, "Messages/Outgoing" },
                { ApiMethods.OutgoingMessagesUpdatePost, "messages/outgoing" },
                { ApiMethods.Privileges, "privileges" },
                { ApiMethods.RevokeAuthorization, "oauth2/revokeAuthorization" },
                { ApiMethods.StatusGet, "Statuses" },
                { ApiMethods.StatusLatest, "Statuses/Latest/Asset" },
                { ApiMethods.StatusesGet, "Statuses/Asset" },
                { ApiMethods.StatusesLatest, "Statuses/Latest" },
                { ApiMethods.StatusesUpdatePost, "Statuses" },
                { ApiMethods.Terminals, "Terminals" },
                { ApiMethods.TerminalsUpdatePost, "Terminals" },
                { ApiMethods.MapItems, "MapItems" },
                { ApiMethods.Blobs, "Blobs" },
                { ApiMethods.GeofenceAttributesImport, "Geofences/Attributes/Import" },
                { ApiMethods.ToDate, "proc/ToDate" },
                { ApiMethods.BusDateIndex, "proc/BusDate" },
                { ApiMethods.PeakDateIndex, "proc/PeakDate" },
            };
        }

        private bool IsNotFoundResponse(string json)
        {
            // A blank body counts as not found; ReadResponseAsync then relies on the 404 status to
            // decide whether to accept it.
            if (string.IsNullOrWhiteSpace(json)) return true; // Not found response doesn't have data
            try
            {
                // The cheap case-insensitive substring test skips JSON parsing for ordinary error
                // bodies.
                if (json.IndexOf("No result found.", StringComparison.OrdinalIgnoreCase) == -1) return false;
                var result = Deserialize<NotFound>(json);
                // Requires a non-blank Type and an exact, case-sensitive Message match, so "no
                // result found." passes the substring test but fails here.
                if (result == null || string.IsNullOrWhiteSpace(result.Type) || result.Message != "No result found.")
                    return false;

                return true;
            }
            catch (Exception)
            {
                // Ignored
            }
            // Reached when the body is not valid NotFound JSON and deserialization threw, so
            // malformed bodies count as "not not-found" and are raised by ReadResponseAsync.
            return false;
        }

        private T Deserialize<T>(string json) where T : class
        {
            Stopwatch sw = Stopwatch.StartNew();
            try
            {
                // The finally block logs timing even when deserialization throws; the exception
                // still propagates.
                return SimpleJson.DeserializeObject<T>(json);
            }
            finally
            {
                sw.Stop();
                // A null input is logged as length 0; the logged "bytes" figure is the string's
                // character count.
                int len = json == null ? 0 : json.Length;
                LogInfo(String.Format("Deserialize {0} bytes, {1:F2}ms", len, sw.Elapsed.TotalMilliseconds));
            }
        }

        private string Serialize(object item)
        {
            // A null item returns null at once, with no serialization and no log entry.
            if (item == null)
                return null;

            string json = null;
            Stopwatch sw = Stopwatch.StartNew();
            try
            {
                json = SimpleJson.SerializeObject(item);
            }
            finally
            {
                sw.Stop();
                // json stays null if SerializeObject threw, so a failed attempt logs length 0
                // before the exception propagates.
                int len = json == null ? 0 : json.Length;
                LogInfo(String.Format("Serialize {0} bytes, {1:F2}ms", len, sw.Elapsed.TotalMilliseconds));
            }

            return json;
        }
        #endregion
    }
}
