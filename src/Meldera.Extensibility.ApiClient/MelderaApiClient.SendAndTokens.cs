/*
 * Sends authenticated PUT and DELETE requests and saves or reads Assets, fetching an access token
 * whenever the caller passes a blank one. Generic requests go through SendAsync, which serializes
 * the body, prepares the request, reads the response and parses it into T. Tokens come from
 * GetValidAccessTokenAsync, which holds the shared _tokenLocker while asking _tokenUpdater. If
 * access is revoked, it calls _accessRevokedDelegate before rethrowing.
 */
using System.Threading.Tasks;
using Meldera.Extensibility.ApiClient.Entities;
using Meldera.Extensibility.ApiClient.Exceptions;

namespace Meldera.Extensibility.ApiClient
{
    /// <summary>
    /// This class provides functions to communicate with Meldera server
    /// </summary>
    public partial class MelderaApiClient
    {
        internal Task<T> PutAsync<T>(string accessToken, string url, object obj) where T : class
        {
            return SendAsync<T>(accessToken, url, obj, RequestMethod.Put);
        }

        /// <summary>
        /// A null, empty or whitespace token is replaced by a fetched one, so passing " " relies on
        /// automatic token management.
        /// </summary>
        private async Task<T> SendAsync<T>(string accessToken, string url, object obj, RequestMethod method) where T : class
        {
            if (string.IsNullOrWhiteSpace(accessToken))
                accessToken = await GetValidAccessTokenAsync().ConfigureAwait(false);
            
            var request = PrepareRequest(accessToken, url, Serialize(obj), method);

            var response = await ReadResponseAsync(request).ConfigureAwait(false);

            return ParseAnswer<T>(request, response);
        }

        /// <summary>
        /// Unlike DeleteAsync&lt;T&gt;, the body is already JSON text. The response goes through
        /// SendRequestAsync instead of ReadResponseAsync, and ResponseData comes back as raw text
        /// with no parsing.
        /// </summary>
        internal async Task<string> DeleteAsync(string accessToken, string url, string json)
        {
            if (string.IsNullOrWhiteSpace(accessToken))
                accessToken = await GetValidAccessTokenAsync().ConfigureAwait(false);

            var request = PrepareRequest(accessToken, url, json, RequestMethod.Delete);

            var response = await SendRequestAsync(request, false).ConfigureAwait(false);

            return response.ResponseData;
        }

        internal Task<T> DeleteAsync<T>(string accessToken, string url, object obj = null) where T : class
        {
            return SendAsync<T>(accessToken, url, obj, RequestMethod.Delete);
        }

        #region Helper Methods

        /// <summary>
        /// Calls GetValidAccessTokenImplAsync directly. It does not take _tokenLocker and does not
        /// call _accessRevokedDelegate when access is revoked.
        /// </summary>
        internal async Task<string> GetAccessTokenWithoutLockAsync()
        {
            return await GetValidAccessTokenImplAsync();
        }

        private async Task<string> GetValidAccessTokenAsync()
        {
            try
            {
                // While the lock is held, other callers with blank tokens wait, so only one of
                // them at a time asks the token updater.
                using (var locker = await _tokenLocker.LockAsync().ConfigureAwait(false))
                {
                    return await GetValidAccessTokenImplAsync().ConfigureAwait(false);
                }
            }
            catch (MelderaApiAccessRevokedException)
            {
                // Copying the field to a local means the null check and the call use the same
                // delegate even if the field is reassigned in between.
                var accessRevokedDelegate = _accessRevokedDelegate;
                if (accessRevokedDelegate != null)
                {
                    // Exceptions from the callback are swallowed, so the bare throw below still
                    // rethrows the original revocation exception.
                    try
                    {
                        accessRevokedDelegate();
                    }
                    catch (System.Exception)
                    {
                    }
                }
                throw;
            }
        }

        private async Task<string> GetValidAccessTokenImplAsync()
        {
            if (_tokenUpdater == null)
            {
                throw new MelderaApiException("Failed to send request. An access token is unknown and Automatic Tokens Management is not configured");
            }

            // CreateNewAccessTokenAsync is handed over as the factory the updater may use to
            // create a token. A null result becomes an exception instead of being returned.
            var token = await _tokenUpdater.GetValidAccessTokenAsync(CreateNewAccessTokenAsync).ConfigureAwait(false);
            if (null == token)
            {
                throw new MelderaApiException("Tokens manager were unable to create access token for this request");
            }

            return token.AccessToken;
        }
        #endregion

        /// <summary>
        /// Saves the new Asset in the Meldera server.
        /// </summary>
        /// <param name="accessToken"></param>
        /// <param name="newAsset"></param>
        /// <returns></returns>
        public async Task<Asset> SaveNewAssetAsync(string accessToken, Asset newAsset)
        {
            var url = GetUrl(ApiMethods.AssetNew);

            return await PostAsync<Asset>(accessToken, url, newAsset).ConfigureAwait(false);
        }

        /// <summary>
        /// Retrieves the single Meldera account Asset specified by the unique assetId.
        /// </summary>
        /// <param name="accessToken"></param>
        /// <param name="assetId"></param>
        /// <param name="apiQueryParams"></param>
        /// <returns></returns>
        public async Task<Asset> GetAssetByIdAsync(string accessToken, long assetId, ApiQueryParams apiQueryParams)
        {
            var url = GetUrl(ApiMethods.GetAssetByOid, apiQueryParams);

            return await GetAsync<Asset>(accessToken, url, assetId, apiQueryParams).ConfigureAwait(false);
        }

        /// <summary>
        /// Provides the list of all the Meldera account's Assets.
        /// </summary>
        /// <param name="accessToken"></param>
        /// <param name="apiQueryParams"></param>
        /// <returns></returns>
        public async Task<Asset[]> GetAssetsAsync(string accessToken, ApiQueryParams apiQueryParams)
        {
            var url = GetUrl(ApiMethods.AssetsGet, apiQueryParams);

            return await GetAsync<Asset[]>(accessToken, url, null, apiQueryParams).ConfigureAwait(false);
        }
    }
}
