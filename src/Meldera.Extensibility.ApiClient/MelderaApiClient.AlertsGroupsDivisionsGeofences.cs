using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Meldera.Extensibility.ApiClient.Entities;

namespace Meldera.Extensibility.ApiClient
{
	public partial class MelderaApiClient
	{
		#region Alert methods

		/// <summary>
		/// Gets all Alerts.
		/// </summary>
		/// <param name="accessToken">The access token to use.</param>
		/// <param name="apiQueryParams">Optional API query parameters.</param>
		/// <returns>Asynchronous task.</returns>
		public async Task<Alert[]> GetAlerts(string accessToken, ApiQueryParams apiQueryParams = null)
		{
			// If the query parameters carry a division, it becomes a path segment; otherwise the
			// address has none.
			var uri = this.GetUrl(ApiMethods.Alert, apiQueryParams);
			return await this.GetAsync<Alert[]>(accessToken, uri, default(Int64?), apiQueryParams).ConfigureAwait(false);
		}
		/// <summary>
		/// Gets Alert with specified Id.
		/// </summary>
		/// <param name="alertId">Id of Alert to retrieve.</param>
		/// <param name="accessToken">The access token to use.</param>
		/// <param name="apiQueryParams">Optional API query parameters.</param>
		/// <returns>Asynchronous task.</returns>
		public async Task<Alert> GetAlert(Int64 alertId, string accessToken, ApiQueryParams apiQueryParams = null)
		{
			var uri = this.GetUrl(ApiMethods.Alert, apiQueryParams);
			// The id is not in this address; it is passed to GetAsync together with the query
			// parameters.
			return await this.GetAsync<Alert>(accessToken, uri, alertId, apiQueryParams).ConfigureAwait(false);
		}
		#endregion

		#region AssetGroup methods

		/// <summary>
		/// Creates a new AssetGroup.
		/// </summary>
		/// <remarks>
		/// A new AssetGroup will be created using the provided AssetGroup.
		/// </remarks>
		/// <param name="newAssetGroup">AssetGroup entity to create.</param>
		/// <param name="accessToken">The access token to use.</param>
		/// <returns>Asynchronous task.</returns>
		public async Task<AssetGroup> CreateAssetGroup(AssetGroup newAssetGroup, string accessToken)
		{
			// default(Int64?) selects the divisionId overload of GetUrl, so the address has no
			// division segment.
			var uri = this.GetUrl(ApiMethods.AssetGroup, default(Int64?));
			// The given group is the body, and the answer is parsed as the created AssetGroup.
			return await this.PostAsync<AssetGroup>(accessToken, uri, newAssetGroup).ConfigureAwait(false);
		}
		/// <summary>
		/// Gets all AssetGroups.
		/// </summary>
		/// <param name="accessToken">The access token to use.</param>
		/// <param name="apiQueryParams">Optional API query parameters.</param>
		/// <returns>Asynchronous task.</returns>
		public async Task<AssetGroup[]> GetAssetGroups(string accessToken, ApiQueryParams apiQueryParams = null)
		{
			var uri = this.GetUrl(ApiMethods.AssetGroup, apiQueryParams);
			return await this.GetAsync<AssetGroup[]>(accessToken, uri, default(Int64?), apiQueryParams).ConfigureAwait(false);
		}
		/// <summary>
		/// Gets AssetGroup with specified Id.
		/// </summary>
		/// <param name="assetGroupId">Id of AssetGroup to retrieve.</param>
		/// <param name="accessToken">The access token to use.</param>
		/// <param name="apiQueryParams">Optional API query parameters.</param>
		/// <returns>Asynchronous task.</returns>
		public async Task<AssetGroup> GetAssetGroup(Int64 assetGroupId, string accessToken, ApiQueryParams apiQueryParams = null)
		{
			var uri = this.GetUrl(ApiMethods.AssetGroup, apiQueryParams);
			// As in GetAlert, the id goes to GetAsync rather than into the address.
			return await this.GetAsync<AssetGroup>(accessToken, uri, assetGroupId, apiQueryParams).ConfigureAwait(false);
		}
		#endregion

		#region DriverGroup methods

		/// <summary>
		/// Gets all DriverGroups.
		/// </summary>
		/// <param name="accessToken">The access token to use.</param>
		/// <param name="apiQueryParams">Optional API query parameters.</param>
		/// <returns>Asynchronous task.</returns>
		public async Task<DriverGroup[]> GetDriverGroups(string accessToken, ApiQueryParams apiQueryParams = null)
		{
			var uri = this.GetUrl(ApiMethods.DriverGroup, apiQueryParams);
			return await this.GetAsync<DriverGroup[]>(accessToken, uri, default(Int64?), apiQueryParams).ConfigureAwait(false);
		}
		/// <summary>
		/// Gets DriverGroup with specified Id.
		/// </summary>
		/// <param name="driverGroupId">Id of DriverGroup to retrieve.</param>
		/// <param name="accessToken">The access token to use.</param>
		/// <param name="apiQueryParams">Optional API query parameters.</param>
		/// <returns>Asynchronous task.</returns>
		public async Task<DriverGroup> GetDriverGroup(Int64 driverGroupId, string accessToken, ApiQueryParams apiQueryParams = null)
		{
			var uri = this.GetUrl(ApiMethods.DriverGroup, apiQueryParams);
			// The id travels to GetAsync, not in the address.
			return await this.GetAsync<DriverGroup>(accessToken, uri, driverGroupId, apiQueryParams).ConfigureAwait(false);
		}
		#endregion

		#region Division methods

		/// <summary>
		/// Gets all Divisions.
		/// </summary>
		/// <param name="accessToken">The access token to use.</param>
		/// <param name="apiQueryParams">Optional API query parameters.</param>
		/// <returns>Asynchronous task.</returns>
		public async Task<Division[]> GetDivisions(string accessToken, ApiQueryParams apiQueryParams = null)
		{
			var uri = this.GetUrl(ApiMethods.Division, apiQueryParams);
			// Listing divisions can itself be scoped by a division in the query parameters.
			return await this.GetAsync<Division[]>(accessToken, uri, default(Int64?), apiQueryParams).ConfigureAwait(false);
		}
		/// <summary>
		/// Gets Division with specified Id.
		/// </summary>
		/// <param name="requiredDivisionId">Id of Division to retrieve.</param>
		/// <param name="accessToken">The access token to use.</param>
		/// <param name="apiQueryParams">Optional API query parameters.</param>
		/// <returns>Asynchronous task.</returns>
		public async Task<Division> GetDivision(Int64 requiredDivisionId, string accessToken, ApiQueryParams apiQueryParams = null)
		{
			var uri = this.GetUrl(ApiMethods.Division, apiQueryParams);
			// The required id goes to GetAsync, while a division in the query parameters still
			// prefixes the address.
			return await this.GetAsync<Division>(accessToken, uri, requiredDivisionId, apiQueryParams).ConfigureAwait(false);
		}
		#endregion

		#region Geofence methods

		/// <summary>
		/// Gets all Geofences.
		/// </summary>
		/// <param name="accessToken">The access token to use.</param>
		/// <param name="apiQueryParams">Optional API query parameters.</param>
		/// <returns>Asynchronous task.</returns>
		public async Task<Geofence[]> GetGeofences(string accessToken, ApiQueryParams apiQueryParams = null)
		{
			var uri = this.GetUrl(ApiMethods.Geofence, apiQueryParams);
			return await this.GetAsync<Geofence[]>(accessToken, uri, default(Int64?), apiQueryParams).ConfigureAwait(false);
		}
		/// <summary>
		/// Gets Geofence with specified Id.
		/// </summary>
		/// <param name="geofenceId">Id of Geofence to retrieve.</param>
		/// <param name="accessToken">The access token to use.</param>
		/// <param name="apiQueryParams">Optional API query parameters.</param>
		/// <returns>Asynchronous task.</returns>
		public async Task<Geofence> GetGeofence(Int64 geofenceId, string accessToken, ApiQueryParams apiQueryParams = null)
		{
			var uri = this.GetUrl(ApiMethods.Geofence, apiQueryParams);
			// The id travels to GetAsync, not in the address.
			return await this.GetAsync<Geofence>(accessToken, uri, geofenceId, apiQueryParams).ConfigureAwait(false);
		}
		#endregion
	}
}
