/*
 * Exposes the map item, geofence attribute and blob endpoints of the API as async methods on the
 * partial MelderaApiClient. Each method builds a URL from an ApiMethods entry with GetUrl and adds
 * an entity id with AddUrlId when one record is meant. It then passes the URL and the caller's
 * access token to the shared GetAsync, PostAsync, PutAsync or DeleteAsync helpers. Every await
 * uses ConfigureAwait(false), so continuations need not resume on the caller's context.
 */
using System;
using System.Threading.Tasks;
using Meldera.Extensibility.ApiClient.Entities;
using Meldera.Extensibility.ApiClient.Exceptions;

namespace Meldera.Extensibility.ApiClient
{
    public partial class MelderaApiClient
    {
        #region Map Items

        public async Task<MapItem[]> GetMapItemsAsync(string accessToken, ApiQueryParams apiQueryParams)
        {
            string url = this.GetUrl(ApiMethods.MapItem, apiQueryParams);
            // The same query params go into both the URL and GetAsync, so callers pass them once.
            return await this.GetAsync<MapItem[]>(accessToken, url, apiQueryParams: apiQueryParams).ConfigureAwait(false);
        }

        public async Task<MapItem> GetMapItemAsync(string accessToken, long requiredMapItemId, ApiQueryParams apiQueryParams)
        {
            // The id is added to the URL only after GetUrl has built it with the query params.
            string url = this.AddUrlId(this.GetUrl(ApiMethods.MapItem, apiQueryParams), requiredMapItemId);
            return await this.GetAsync<MapItem>(accessToken, url, apiQueryParams: apiQueryParams).ConfigureAwait(false);
        }

        public async Task<MapItem> CreateMapItemAsync(string accessToken, MapItem mapItem)
        {
            // A null item throws ArgumentException, whose message is the parameter name, before
            // any URL is built or request is sent.
            if (mapItem == null) throw new ArgumentException("mapItem");
            string url = this.GetUrl(ApiMethods.MapItem);
            return await this.PostAsync<MapItem>(accessToken, url, mapItem).ConfigureAwait(false);
        }

        public async Task<MapItem> UpdateMapItemAsync(string accessToken, MapItem mapItem)
        {
            if (mapItem == null) throw new ArgumentException("mapItem");
            // The target record comes from mapItem.Id, so an item with Id 42 is sent to map item
            // 42's URL.
            string url = this.AddUrlId(this.GetUrl(ApiMethods.MapItem), mapItem.Id);
            return await this.PutAsync<MapItem>(accessToken, url, mapItem).ConfigureAwait(false);
        }

        public async Task DeleteMapItemAsync(string accessToken, long mapItemId)
        {
            string url = this.AddUrlId(this.GetUrl(ApiMethods.MapItem), mapItemId);
            // The ApiStatusResult from the delete is not returned, and the task completes with no
            // value.
            await this.DeleteAsync<ApiStatusResult>(accessToken, url).ConfigureAwait(false);
        }

        #endregion

        #region Geofence Attributes

        public async Task ImportGeofenceAttributesAsync(string accessToken)
        {
            // Private and web plugin clients get MelderaApiException before any request is made;
            // every other client type goes on to the POST.
            if (this.ClientType == MelderaClientType.PrivateClient ||
                this.ClientType == MelderaClientType.WebPlugin) throw new MelderaApiException(MethodIsNotAllowedPrivateM2MWeb);
            string url = this.GetUrl(ApiMethods.GeofenceAttributesImport);
            // No body argument is passed to PostAsync here.
            await this.PostAsync<ApiStatusResult>(accessToken, url).ConfigureAwait(false);
        }

        public async Task<GeofenceAttribute> GetGeofenceAttributeAsync(string accessToken, long geofenceId, long attributeDefinitionId)
        {
            // The geofence id goes to GetUrl as extraId and the attribute definition id is added
            // afterwards, so one URL addresses one attribute of one geofence.
            string url = this.AddUrlId(this.GetUrl(ApiMethods.GeofenceAttribute, extraId: geofenceId), attributeDefinitionId);
            return await this.GetAsync<GeofenceAttribute>(accessToken, url).ConfigureAwait(false);
        }

        public async Task DeleteGeofenceAttributeAsync(string accessToken, long geofenceId, long attributeDefinitionId)
        {
            string url = this.AddUrlId(this.GetUrl(ApiMethods.GeofenceAttribute, extraId: geofenceId), attributeDefinitionId);
            await this.DeleteAsync<ApiStatusResult>(accessToken, url).ConfigureAwait(false);
        }

        #endregion

        #region Blobs

        public async Task<Blob[]> GetBlobsAsync(string accessToken, ApiQueryParams apiQueryParams)
        {
            string url = this.GetUrl(ApiMethods.Blob, apiQueryParams);
            return await this.GetAsync<Blob[]>(accessToken, url, apiQueryParams: apiQueryParams).ConfigureAwait(false);
        }

        public async Task<Blob> GetBlobAsync(string accessToken, long id, ApiQueryParams apiQueryParams)
        {
            string url = this.AddUrlId(this.GetUrl(ApiMethods.Blob, apiQueryParams), id);
            return await this.GetAsync<Blob>(accessToken, url, apiQueryParams: apiQueryParams).ConfigureAwait(false);
        }

        #endregion
    }
}
