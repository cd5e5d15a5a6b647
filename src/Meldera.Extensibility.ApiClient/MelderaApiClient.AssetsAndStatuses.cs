using System;
using System.Threading.Tasks;

using Meldera.Extensibility.ApiClient.Entities;
using Meldera.Extensibility.ApiClient.Exceptions;

namespace Meldera.Extensibility.ApiClient
{
    public partial class MelderaApiClient
    {

        /// <summary>
        /// Gets all assets of the calling user.
        /// </summary>
        public async Task<Asset[]> GetAllAssetsAsync(string accessToken, ApiQueryParams apiQueryParams)
        {
            // No asset ID is involved. Any filtering comes only from apiQueryParams, which is
            // passed to both GetUrl and GetAsync.
            var url = GetUrl(ApiMethods.AllAssets, apiQueryParams);
            return await GetAsync<Asset[]>(accessToken, url, null, apiQueryParams).ConfigureAwait(false);
        }

        /// <summary>
        /// Update an asset.
        /// </summary>
        public async Task<Asset> PutAssetAsync(string accessToken, Asset asset)
        {
            // No ID is added to the URL, so only the asset in the body carries which asset is
            // updated.
            string url = GetUrl(ApiMethods.Assets);
            return await PutAsync<Asset>(accessToken, url, asset).ConfigureAwait(false);
        }

        /// <summary>
        /// Update asset's last known odometer.
        /// </summary>
        public async Task PutAssetLastKnownOdometerAsync(string accessToken, long assetId, VirtualOdometerData odometerData)
        {
            // This fails before any URL is built or request is sent.
            if(odometerData == null) throw new ArgumentNullException(nameof(odometerData));

            // The asset ID is passed as extraId so it becomes part of the URL. The body holds only
            // the odometer data, and the status result is discarded.
            string url = GetUrl(ApiMethods.AssetVirtualOdometer, extraId: assetId);
            await PutAsync<ApiStatusResult>(accessToken, url, odometerData).ConfigureAwait(false);
        }

        /// <summary>
        /// Update asset's last known hourmeter.
        /// </summary>
        public async Task PutAssetLastKnownHourmeterAsync(string accessToken, long assetId, VirtualHourmeterData hourmeterData)
        {
            if(hourmeterData == null) throw new ArgumentNullException(nameof(hourmeterData));

            // This follows the same pattern as the odometer update, with a different method key
            // and body type.
            string url = GetUrl(ApiMethods.AssetVirtualHourmeter, extraId: assetId);
            await PutAsync<ApiStatusResult>(accessToken, url, hourmeterData).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the latest status for the calling user's assets.
        /// </summary>
        public async Task<Status[]> GetStatusesLatestAsync(string accessToken, ApiQueryParams apiQueryParams)
        {
            // This overload covers all of the user's assets, so an AssetId filter is refused
            // before any request is made. For one asset, use the overload that takes assetId.
            if(apiQueryParams != null && apiQueryParams.AssetId != null) throw new MelderaApiException("Query parameter 'AssetId' must be null when multiple latest statuses are retrieved");
            var url = GetUrl(ApiMethods.StatusesLatest, apiQueryParams);
            return await GetAsync<Status[]>(accessToken, url, null, apiQueryParams).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the latest status for the calling user's asset.
        /// </summary>
        public async Task<Status[]> GetStatusesLatestAsync(string accessToken, long assetId, ApiQueryParams apiQueryParams)
        {
            var url = GetUrl(ApiMethods.AssetStatusesLatest, apiQueryParams);
            // Here the asset ID is passed to GetAsync, not GetUrl, unlike the attribute methods.
            return await GetAsync<Status[]>(accessToken, url, assetId, apiQueryParams).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets a status by its ID.
        /// </summary>
        public async Task<Status> GetStatusAsync(string accessToken, long statusId, ApiQueryParams apiQueryParams)
        {
            var url = GetUrl(ApiMethods.Status, apiQueryParams);
            return await GetAsync<Status>(accessToken, url, statusId, apiQueryParams).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets a status for the calling user's asset.
        /// </summary>
        public async Task<Status> GetAssetStatusAsync(string accessToken, long assetId, ApiQueryParams apiQueryParams)
        {
            var url = GetUrl(ApiMethods.AssetStatus, apiQueryParams);
            return await GetAsync<Status>(accessToken, url, assetId, apiQueryParams).ConfigureAwait(false);
        }

        /// <summary>
        /// Post a status.
        /// </summary>
        public async Task PostStatusAsync(string accessToken, Status newStatus)
        {
            // The returned ApiStatusResult is discarded, so the caller gets no result.
            string url = GetUrl(ApiMethods.Statuses);
            await PostAsync<ApiStatusResult>(accessToken, url, newStatus).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the active division for the calling user using div ID.
        /// </summary>
        public async Task<Division> GetActiveDivisionAsync(string accessToken, long requiredDivisionId, ApiQueryParams apiQueryParams)
        {
            var url = GetUrl(ApiMethods.ActiveDivision, apiQueryParams);
            // The required division ID is passed as GetAsync's ID argument, as with the
            // single-status lookups.
            return await GetAsync<Division>(accessToken, url, requiredDivisionId, apiQueryParams).ConfigureAwait(false);
        }
    }
}
