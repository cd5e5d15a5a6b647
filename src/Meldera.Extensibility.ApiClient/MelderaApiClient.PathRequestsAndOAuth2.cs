/*
 * Wraps REST endpoints for division, driver and geofence attributes, map items and blobs, along
 * with the OAuth2 token exchanges. Each REST call builds an ApiRequest with a path under v1.109.1
 * and sends it through a verb helper. The helper sets Method and hands off to ApiRequestAsync,
 * which attaches the caller's access token and passes the request to SendApiRequestAsync. The JSON
 * text that comes back is deserialized into a response wrapper, and one property of it is
 * returned. The token methods pair a Prepare* builder, which checks ClientType and fills in a
 * form-encoded POST to the token endpoint, with a public method that sends it through
 * MelderaRequest.SendRequestAsStringAsync and turns the answer into a MelderaAccessToken via
 * ParseToken. GetUserAuthorizationUrl builds the browser URL that starts the authorization-code
 * flow whose code GetAccessTokenByAuthorizationCodeAsync later redeems.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Meldera.Extensibility.ApiClient.Entities.Messages;
using Meldera.Extensibility.ApiClient.Entities.Messages.Responses;
using Meldera.Extensibility.ApiClient.Exceptions;
using Meldera.Extensibility.ApiClient.Internals;
using Meldera.Extensibility.ApiClient.Entities;
using Blob = Meldera.Extensibility.ApiClient.Entities.Blob;
using DivisionAttribute = Meldera.Extensibility.ApiClient.Entities.DivisionAttribute;
using DriverAttribute = Meldera.Extensibility.ApiClient.Entities.DriverAttribute;
using GeofenceAttribute = Meldera.Extensibility.ApiClient.Entities.GeofenceAttribute;

namespace Meldera.Extensibility.ApiClient
{
    public partial class MelderaApiClient
    {
        #region DivisionAttributes

        /// <summary>
        /// Reads the attributes of one division; apiQueryParams goes into the request, and the
        /// wrapper's Attributes array is returned exactly as deserialized.
        /// </summary>
        public async Task<DivisionAttribute[]> GetDivisionAttributesAsync(long divisionId, ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            var request = new ApiRequest($"v1.109.1/divisions/{divisionId}/attributes", apiQueryParams);
            var response = await ApiGetRequestAsync(request, accessToken).ConfigureAwait(false);

            var responseObject = Deserialize<GetDivisionAttributesResponse>(response);
            return responseObject.Attributes;
        }

        public async Task<DivisionAttribute> CreateDivisionAttributeAsync(DivisionAttribute attribute, string accessToken = null)
        {
            // The URL path is chosen by the attribute's own DivisionId, so that id must be set
            // before calling; the body is the serialized create message, not the entity itself.
            var request = new ApiRequest($"v1.109.1/divisions/{attribute.DivisionId}/attributes") { RequestData = Serialize(attribute.GetCreateMessage()) };
            var response = await ApiPostRequestAsync(request, accessToken).ConfigureAwait(false);

            // Create and update answers arrive wrapped in PerformResult, and only its Result is
            // returned to the caller.
            var responseObject = Deserialize<PerformResult<DivisionAttribute>>(response);
            return responseObject.Result;
        }

        public async Task<DivisionAttribute> UpdateDivisionAttributeAsync(DivisionAttribute attribute, string accessToken = null)
        {
            // The attribute is addressed by its definition within the division, e.g. DivisionId 5
            // and DefinitionId 12 give v1.109.1/divisions/5/attributes/12; the body is the change
            // message.
            var request = new ApiRequest($"v1.109.1/divisions/{attribute.DivisionId}/attributes/{attribute.DefinitionId}") { RequestData = Serialize(attribute.GetChangeMessage()) };
            var response = await ApiPutRequestAsync(request, accessToken).ConfigureAwait(false);

            var responseObject = Deserialize<PerformResult<DivisionAttribute>>(response);
            return responseObject.Result;
        }

        public async Task DeleteDivisionAttributeAsync(long divisionId, long attributeDefinitionId, string accessToken = null)
        {
            var request = new ApiRequest($"v1.109.1/divisions/{divisionId}/attributes/{attributeDefinitionId}");
            // The answer text is discarded, so the task completes once the request does and
            // returns nothing to inspect.
            await ApiDeleteRequestAsync(request, accessToken).ConfigureAwait(false);
        }
        #endregion

        #region DriverAttributes

        /// <summary>
        /// Unlike the division variant, this path holds no driver id, so it reads attributes across
        /// drivers, narrowed only by whatever apiQueryParams carries.
        /// </summary>
        public async Task<DriverAttribute[]> GetDriversAttributesAsync(ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            var request = new ApiRequest("v1.109.1/drivers/attributes", apiQueryParams);
            var response = await ApiGetRequestAsync(request, accessToken).ConfigureAwait(false);

            var responseObject = Deserialize<GetDriverAttributesResponse>(response);
            return responseObject.Attributes;
        }

        public async Task<DriverAttribute> CreateDriverAttributeAsync(DriverAttribute attribute, string accessToken = null)
        {
            // The driver is taken from the attribute's DriverId, which therefore has to be filled
            // in before the call.
            var request = new ApiRequest($"v1.109.1/drivers/{attribute.DriverId}/attributes") { RequestData = Serialize(attribute.GetCreateMessage()) };
            var response = await ApiPostRequestAsync(request, accessToken).ConfigureAwait(false);

            var responseObject = Deserialize<PerformResult<DriverAttribute>>(response);
            return responseObject.Result;
        }

        public async Task DeleteDriverAttributeAsync(long driverId, long attributeDefinitionId, string accessToken = null)
        {
            var request = new ApiRequest($"v1.109.1/drivers/{driverId}/attributes/{attributeDefinitionId}");
            await ApiDeleteRequestAsync(request, accessToken).ConfigureAwait(false);
        }
        #endregion

        #region GeofenceAttributes

        /// <summary>
        /// Like the driver variant, this path has no geofence id; filtering is left to
        /// apiQueryParams.
        /// </summary>
        public async Task<GeofenceAttribute[]> GetGeofencesAttributesAsync(ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            var request = new ApiRequest("v1.109.1/geofences/attributes", apiQueryParams);
            var response = await ApiGetRequestAsync(request, accessToken).ConfigureAwait(false);

            var responseObject = Deserialize<GetGeofenceAttributesResponse>(response);
            return responseObject.Attributes;
        }

        public async Task<GeofenceAttribute> CreateGeofenceAttributeAsync(GeofenceAttribute attribute, string accessToken = null)
        {
            // The geofence is taken from the attribute's GeofenceId, and the body is its create
            // message.
            var request = new ApiRequest($"v1.109.1/geofences/{attribute.GeofenceId}/attributes") { RequestData = Serialize(attribute.GetCreateMessage()) };
            var response = await ApiPostRequestAsync(request, accessToken).ConfigureAwait(false);

            var responseObject = Deserialize<PerformResult<GeofenceAttribute>>(response);
            return responseObject.Result;
        }

        public async Task DeleteGeofenceAttributeAsync(long geofenceId, long attributeDefinitionId, string accessToken = null)
        {
            var request = new ApiRequest($"v1.109.1/geofences/{geofenceId}/attributes/{attributeDefinitionId}");
            await ApiDeleteRequestAsync(request, accessToken).ConfigureAwait(false);
        }
        #endregion

        #region MapItems
        public async Task<MapItem[]> GetMapItemsAsync(ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            var request = new ApiRequest("v1.109.1/mapitems", apiQueryParams);
            var response = await ApiGetRequestAsync(request, accessToken).ConfigureAwait(false);

            var responseObject = Deserialize<GetMapItemsResponse>(response);
            return responseObject.MapItems;
        }

        /// <summary>
        /// A single item is read into GetMapItemByIdResponse, a different wrapper from the list
        /// call, and only its MapItem is returned.
        /// </summary>
        public async Task<MapItem> GetMapItemAsync(long requiredMapItemId, ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            var request = new ApiRequest($"v1.109.1/mapitems/{requiredMapItemId}", apiQueryParams);
            var response = await ApiGetRequestAsync(request, accessToken).ConfigureAwait(false);

            var responseObject = Deserialize<GetMapItemByIdResponse>(response);
            return responseObject.MapItem;
        }

        public async Task<MapItem> CreateMapItemAsync(MapItem mapItem, string accessToken = null)
        {
            var request = new ApiRequest($"v1.109.1/mapitems") { RequestData = Serialize(mapItem.GetCreateMessage()) };
            var response = await ApiPostRequestAsync(request, accessToken).ConfigureAwait(false);

            var responseObject = Deserialize<PerformResult<MapItem>>(response);
            return responseObject.Result;
        }

        public async Task<MapItem> UpdateMapItemAsync(MapItem mapItem, string accessToken = null)
        {
            // The item's own Id selects the resource to change, so an item without its server id
            // would address the wrong path.
            var request = new ApiRequest($"v1.109.1/mapitems/{mapItem.Id}") { RequestData = Serialize(mapItem.GetChangeMessage()) };
            var response = await ApiPutRequestAsync(request, accessToken).ConfigureAwait(false);

            var responseObject = Deserialize<PerformResult<MapItem>>(response);
            return responseObject.Result;
        }

        public async Task DeleteMapItemAsync(long mapItemId, string accessToken = null)
        {
            var request = new ApiRequest($"v1.109.1/mapitems/{mapItemId}");
            await ApiDeleteRequestAsync(request, accessToken).ConfigureAwait(false);
        }
        #endregion

        #region Blobs
        /// <summary>
        /// Only read calls exist for blobs here; the list and single-item calls use separate
        /// wrappers, GetBlobsResponse and GetBlobResponse.
        /// </summary>
        public async Task<Blob[]> GetBlobsAsync(ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            var request = new ApiRequest("v1.109.1/blobs", apiQueryParams);
            var response = await ApiGetRequestAsync(request, accessToken).ConfigureAwait(false);

            var responseObject = Deserialize<GetBlobsResponse>(response);
            return responseObject.Blobs;
        }

        public async Task<Blob> GetBlobAsync(long id, ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            var request = new ApiRequest($"v1.109.1/blobs/{id}", apiQueryParams);
            var response = await ApiGetRequestAsync(request, accessToken).ConfigureAwait(false);

            var responseObject = Deserialize<GetBlobResponse>(response);
            return responseObject.Blob;
        }
        #endregion

        #region Requests

        /// <summary>
        /// Sends a GET request and returns the text of the answer.
        /// </summary>
        protected Task<string> ApiGetRequestAsync(ApiRequest request, string accessToken)
        {
            // Method is written onto the caller's request object, so a request reused across
            // helpers carries whichever verb was set last.
            request.Method = "GET";
            return ApiRequestAsync(request, accessToken);
        }

        /// <summary>
        /// Sends a POST request and returns the text of the answer.
        /// </summary>
        protected Task<string> ApiPostRequestAsync(ApiRequest request, string accessToken)
        {
            request.Method = "POST";
            return ApiRequestAsync(request, accessToken);
        }

        /// <summary>
        /// Sends a PUT request and returns the text of the answer.
        /// </summary>
        protected Task<string> ApiPutRequestAsync(ApiRequest request, string accessToken)
        {
            request.Method = "PUT";
            return ApiRequestAsync(request, accessToken);
        }

        /// <summary>
        /// Sends a DELETE request and returns the text of the answer.
        /// </summary>
        protected Task<string> ApiDeleteRequestAsync(ApiRequest request, string accessToken)
        {
            request.Method = "DELETE";
            return ApiRequestAsync(request, accessToken);
        }

        /// <summary>
        /// Sends a request (with the automatic token when <paramref name="accessToken"/> is empty) and returns the text of the answer.
        /// </summary>
        protected async Task<string> ApiRequestAsync(ApiRequest request, string accessToken)
        {
            // The given token, possibly null, replaces any token already on the request. Only
            // ResponseData is handed back, so callers see the body text and nothing else of the
            // response.
            request.AccessToken = accessToken;
            var response = await SendApiRequestAsync(request).ConfigureAwait(false);
            return response.ResponseData;
        }
        #endregion

        #region Remove user rights
        public async Task RevokeAuthorizationAsync(string accessToken = null)
        {
            // The revoke URL is absolute and built from the OAuth2 server address rather than the
            // versioned API path used by the other calls.
            var requestUri = $"{_serverDescription.OAuth2Server}/oauth2/token/revoke";
            var request = new ApiRequest(requestUri)
            {
                Method = "POST",
                ContentType = "application/x-www-form-urlencoded"
            };

            // No RequestData is set, so the POST carries only the access token that
            // ApiRequestAsync attaches to the request.
            await ApiRequestAsync(request, accessToken).ConfigureAwait(false);
        }
        #endregion

        /// <summary>
        /// Deserializes a token answer whose property names match the OAuth2 JSON fields.
        /// Convert.ToUInt32 on expires_in throws OverflowException if the server sends a negative
        /// value. The constructor receives DateTime.UtcNow, while the object initializer, which
        /// runs after the constructor, sets AccessTokenRetrieveDateUtc from _clientTimeProvider.
        /// </summary>
        protected MelderaAccessToken ParseToken(string response, string callbackUrl = null)
        {
            var responseObject = Deserialize<OAuth2TokenInfo>(response);

            return new MelderaAccessToken(
                responseObject.access_token,
                responseObject.refresh_token,
                Convert.ToUInt32(responseObject.expires_in),
                DateTime.UtcNow,
                callbackUrl,
                responseObject.scope)
            {
                AccessTokenRetrieveDateUtc = _clientTimeProvider.UtcNow
            };
        }

        #region AccessToken methods
        /// <summary>
        /// Builds a client-credentials request. External clients are refused, WebPlugin requires a
        /// division and PrivateClient forbids one; any other ClientType passes with or without a
        /// division.
        /// </summary>
        protected ApiRequest PrepareAccessTokenRequest(long? targetDivisionId = null)
        {
            if (ClientType == MelderaClientType.External)
                throw new MelderaApiException(
                    "You can't get an access token for 3rd party application using this method. Please use methods PrepareRequestUserAuthorization and GetAccessTokenByAuthorizationCode");

            if (ClientType == MelderaClientType.WebPlugin && targetDivisionId == null)
                throw new ArgumentException("You should specify target divisionId for web plugin", nameof(targetDivisionId));

            if (ClientType == MelderaClientType.PrivateClient && targetDivisionId != null)
                throw new ArgumentException("You can't specify target divisionId for privateM2M application", nameof(targetDivisionId));

            var request = new ApiRequest
            {
                Method = "POST",
                ContentType = "application/x-www-form-urlencoded",
                RequestUri = _serverDescription.AccessTokenEndpoint
            };
            request.RequestUri = new Uri($"{request.RequestUri}?v=1.109.1.0");
            // The client authenticates with HTTP Basic, Base64 of "identifier:secret" in UTF-8,
            // e.g. identifier "a" and secret "b" give "Basic YTpi".
            request.AddHeader("Authorization", "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes($"{ClientIdentifier}:{ClientSecret}")));

            // This body is written by hand rather than through ToPostDataHtml, and a scope for the
            // division is appended only when one was given.
            request.RequestData = "grant_type=client_credentials";
            if (targetDivisionId != null)
                request.RequestData += "&scope=" + MelderaAccessToken.GetScopeForDivision(targetDivisionId.Value);

            return request;
        }

        public async Task<MelderaAccessToken> GetAccessTokenAsync(long? targetDivisionId = null)
        {
            var request = PrepareAccessTokenRequest(targetDivisionId);
            // Sent through MelderaRequest directly, bypassing ApiRequestAsync, so no access token
            // is attached; the Basic header alone identifies the client.
            var response = await MelderaRequest.SendRequestAsStringAsync(request).ConfigureAwait(false);

            return ParseToken(response);
        }

        protected ApiRequest PrepareAccessTokenRequest(string refreshToken)
        {
            // Refresh is refused for WebPlugin, for PrivateClient and for any value outside the
            // MelderaClientType enum, so only the other defined types, such as External, get
            // through.
            if (ClientType == MelderaClientType.WebPlugin || ClientType == MelderaClientType.PrivateClient || !Enum.IsDefined(typeof(MelderaClientType), ClientType))
            {
                throw new MelderaApiException(MethodIsNotAllowedPrivateM2MWeb);
            }

            var request = new ApiRequest
            {
                Method = "POST",
                ContentType = "application/x-www-form-urlencoded",
                RequestUri = _serverDescription.AccessTokenEndpoint
            };
            request.RequestUri = new Uri($"{request.RequestUri}?v=1.109.1.0");
            request.AddHeader("Authorization", "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes($"{ClientIdentifier}:{ClientSecret}")));

            // Unlike the client-credentials body, these values go through ToPostDataHtml, so the
            // refresh token is encoded by that helper rather than concatenated.
            var parameters = new System.Collections.Generic.Dictionary<string, string>
            {
                {"grant_type", "refresh_token"},
                {"refresh_token", refreshToken}
            };

            request.RequestData = ToPostDataHtml(parameters);

            return request;
        }

        public async Task<MelderaAccessToken> GetAccessTokenAsync(string refreshToken)
        {
            var request = PrepareAccessTokenRequest(refreshToken);
            var response = await MelderaRequest.SendRequestAsStringAsync(request).ConfigureAwait(false);

            return ParseToken(response);
        }

        protected ApiRequest PrepareAccessTokenByAuthorizationCodeRequest(string authorizationCode, string callbackUrl)
        {
            // Only External clients may redeem an authorization code, the reverse of the
            // client-credentials rule above.
            if (ClientType != MelderaClientType.External)
            {
                throw new MelderaApiException("This method is allowed only for external clients");
            }

            var request = new ApiRequest
            {
                Method = "POST",
                ContentType = "application/x-www-form-urlencoded",
                RequestUri = _serverDescription.AccessTokenEndpoint
            };
            request.RequestUri = new Uri($"{request.RequestUri}?v=1.109.1.0");
            request.AddHeader("Authorization", "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes($"{ClientIdentifier}:{ClientSecret}")));

            // Under OAuth2, redirect_uri has to repeat the value used when the code was requested
            // through GetUserAuthorizationUrl.
            var parameters = new System.Collections.Generic.Dictionary<string, string>
            {
                {"grant_type", "authorization_code"},
                {"code", authorizationCode},
                {"redirect_uri", callbackUrl}
            };

            request.RequestData = ToPostDataHtml(parameters);

            return request;
        }

        public async Task<MelderaAccessToken> GetAccessTokenByAuthorizationCodeAsync(string authorizationCode, string redirectUrl)
        {
            var request = PrepareAccessTokenByAuthorizationCodeRequest(authorizationCode, redirectUrl);
            var response = await MelderaRequest.SendRequestAsStringAsync(request).ConfigureAwait(false);

            // ParseToken is called without a callbackUrl, so the returned token's callback URL is
            // null even though redirectUrl was known here.
            return ParseToken(response);
        }

        public string GetUserAuthorizationUrl(string redirectUrl, string requestState)
        {
            // Only the redirect URL is required; a null or blank requestState simply leaves state
            // out.
            if (string.IsNullOrWhiteSpace(redirectUrl))
                throw new ArgumentException("Redirect Url can't be empty", nameof(redirectUrl));

            var parameters = new System.Collections.Generic.Dictionary<string, string>
            {
                { "response_type", "code" },
                { "client_id", ClientIdentifier },
                { "redirect_uri", redirectUrl }
            };

            // A state value is trimmed before sending, so " abc " goes out as "abc", and the
            // caller must compare the trimmed form when it comes back.
            if (!string.IsNullOrWhiteSpace(requestState))
                parameters.Add("state", requestState.Trim());

            // The output of ToQueryStringUrl is appended to AuthorizeEndpoint with no separator
            // added here.
            return _serverDescription.AuthorizeEndpoint + ToQueryStringUrl(parameters);
        }

        /// <summary>
        /// The lower-case, underscored property names match the JSON field names of the token
        /// answer, so deserialization maps them by name.
        /// </summary>
        private class OAuth2TokenInfo
        {
            public string access_token { get; set; }
            public string refresh_token { get; set; }
            /// <summary>
            /// Read as int here and converted to UInt32 in ParseToken.
            /// </summary>
            public int expires_in { get; set; }
            public string scope { get; set; }
        }
        #endregion
    }
}
