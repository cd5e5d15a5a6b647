using System;
using Meldera.Extensibility.ApiClient.Entities;

namespace Meldera.Extensibility.ApiClient
{
	public partial class MelderaApiClient
	{
		/// <summary>
		///  Returns all existing driver attributes.
		/// </summary>
		/// <param name="apiQueryParams">(Optional) The page number, number of records, and sort direction in an ApiQueryParams object. Page defaults to first page. PageSize defaults to the Meldera system maximum. SortDirection defaults to ascending.</param>
		/// <param name="accessToken">(Optional) The access token to use for the request.</param>
		public async System.Threading.Tasks.Task<DriverAttribute[]> GetAllDriverAttributesAsync(ApiQueryParams apiQueryParams = null, string accessToken = null)
		{
			// GetAsync<T> replaces a null accessToken with the automatic token.
			string url = GetUrl(ApiMethods.AllDriverAttributes, apiQueryParams, null);
			return await GetAsync<DriverAttribute[]>(accessToken, url, null, apiQueryParams).ConfigureAwait(false);
		}

		/// <summary>
		///  Returns an existing driver attribute.
		/// </summary>
		/// <param name="driverId">The driver id to retrieve attributes for.</param>
		/// <param name="apiQueryParams">(Optional) The page number, number of records, and sort direction in an ApiQueryParams object. Page defaults to first page. PageSize defaults to the Meldera system maximum. SortDirection defaults to ascending.</param>
		/// <param name="accessToken">(Optional) The access token to use for the request.</param>
		public async System.Threading.Tasks.Task<DriverAttribute[]> GetDriverAttributesAsync(long driverId, ApiQueryParams apiQueryParams = null, string accessToken = null)
		{
			// The path is scoped to the given driver's attributes.
			string url = GetUrl(ApiMethods.DriverAttributes, apiQueryParams, driverId);
			return await GetAsync<DriverAttribute[]>(accessToken, url, null, apiQueryParams).ConfigureAwait(false);
		}

		/// <summary>
		/// Adds an attribute of a definition to a driver.
		/// </summary>
		/// <param name="attribute">The newly created driver attribute. The ID property will be populated on a successful create.</param>
		/// <param name="accessToken">(Optional) The access token to use for the request.</param>
		public async System.Threading.Tasks.Task<DriverAttribute> AddDriverAttributeAsync(DriverAttribute attribute, string accessToken = null)
		{
			if (attribute == null) throw new ArgumentNullException("attribute");

			// The driver comes from attribute.DriverId, so it must be set before calling.
			string url = GetUrl(ApiMethods.DriverAttributes, (ApiQueryParams)null, attribute.DriverId);
			return await PostAsync<DriverAttribute>(accessToken, url, attribute).ConfigureAwait(false);
		}

		/// <summary>
		/// Updates a driver attribute.
		/// </summary>
		/// <param name="attribute">The updated driver attribute.</param>
		/// <param name="accessToken">(Optional) The access token to use for the request.</param>
		public async System.Threading.Tasks.Task<DriverAttribute> UpdateDriverAttributeAsync(DriverAttribute attribute, string accessToken = null)
		{
			if (attribute == null) throw new ArgumentNullException("attribute");

			// An attribute is addressed by its driver and its definition, not by its own ID, so
			// both DriverId and DefinitionId must be set.
			string url = GetUrl(ApiMethods.DriverAttributes, (ApiQueryParams)null, attribute.DriverId);
			url = AddUrlId(url, attribute.DefinitionId); // Attribute definition ID as unique identifier.
			return await PutAsync<DriverAttribute>(accessToken, url, attribute).ConfigureAwait(false);
		}

		/// <summary>
		/// Deletes an attribute.
		/// </summary>
		/// <param name="driverId">The driver id attribute to delete</param>
		/// <param name="attributeDefinitionId">The unique attribute definition ID</param>
		/// <param name="accessToken">(Optional) The access token to use for the request.</param>
		public async System.Threading.Tasks.Task RemoveDriverAttributeAsync(long driverId, long attributeDefinitionId, string accessToken = null)
		{
			// This uses the same addressing as UpdateDriverAttributeAsync: the driver's attribute
			// path plus the definition id.
			string url = GetUrl(ApiMethods.DriverAttributes, (ApiQueryParams)null, driverId);
			url = AddUrlId(url, attributeDefinitionId); // Attribute definition ID as unique identifier.
			await DeleteAsync<DriverAttribute>(accessToken, url, null).ConfigureAwait(false);
		}


		/// <summary>
		///  Returns all existing geofence attributes.
		/// </summary>
		/// <param name="apiQueryParams">(Optional) The page number, number of records, and sort direction in an ApiQueryParams object. Page defaults to first page. PageSize defaults to the Meldera system maximum. SortDirection defaults to ascending.</param>
		/// <param name="accessToken">(Optional) The access token to use for the request.</param>
		public async System.Threading.Tasks.Task<GeofenceAttribute[]> GetAllGeofenceAttributesAsync(ApiQueryParams apiQueryParams = null, string accessToken = null)
		{
			// GetAsync<T> replaces a null accessToken with the automatic token.
			string url = GetUrl(ApiMethods.AllGeofenceAttributes, apiQueryParams, null);
			return await GetAsync<GeofenceAttribute[]>(accessToken, url, null, apiQueryParams).ConfigureAwait(false);
		}

		/// <summary>
		///  Returns an existing geofence attribute.
		/// </summary>
		/// <param name="geofenceId">The geofence id to retrieve attributes for.</param>
		/// <param name="apiQueryParams">(Optional) The page number, number of records, and sort direction in an ApiQueryParams object. Page defaults to first page. PageSize defaults to the Meldera system maximum. SortDirection defaults to ascending.</param>
		/// <param name="accessToken">(Optional) The access token to use for the request.</param>
		public async System.Threading.Tasks.Task<GeofenceAttribute[]> GetGeofenceAttributesAsync(long geofenceId, ApiQueryParams apiQueryParams = null, string accessToken = null)
		{
			// The path is scoped to the given geofence's attributes.
			string url = GetUrl(ApiMethods.GeofenceAttributes, apiQueryParams, geofenceId);
			return await GetAsync<GeofenceAttribute[]>(accessToken, url, null, apiQueryParams).ConfigureAwait(false);
		}

		/// <summary>
		/// Adds an attribute of a definition to a geofence.
		/// </summary>
		/// <param name="attribute">The newly created geofence attribute. The ID property will be populated on a successful create.</param>
		/// <param name="accessToken">(Optional) The access token to use for the request.</param>
		public async System.Threading.Tasks.Task<GeofenceAttribute> AddGeofenceAttributeAsync(GeofenceAttribute attribute, string accessToken = null)
		{
			if (attribute == null) throw new ArgumentNullException("attribute");

			// The geofence comes from attribute.GeofenceId, so it must be set before calling.
			string url = GetUrl(ApiMethods.GeofenceAttributes, (ApiQueryParams)null, attribute.GeofenceId);
			return await PostAsync<GeofenceAttribute>(accessToken, url, attribute).ConfigureAwait(false);
		}

		/// <summary>
		/// Updates a geofence attribute.
		/// </summary>
		/// <param name="attribute">The updated geofence attribute.</param>
		/// <param name="accessToken">(Optional) The access token to use for the request.</param>
		public async System.Threading.Tasks.Task<GeofenceAttribute> UpdateGeofenceAttributeAsync(GeofenceAttribute attribute, string accessToken = null)
		{
			if (attribute == null) throw new ArgumentNullException("attribute");

			// An attribute is addressed by its geofence and its definition, not by its own ID, so
			// both GeofenceId and DefinitionId must be set.
			string url = GetUrl(ApiMethods.GeofenceAttributes, (ApiQueryParams)null, attribute.GeofenceId);
			url = AddUrlId(url, attribute.DefinitionId); // Attribute definition ID as unique identifier.
			return await PutAsync<GeofenceAttribute>(accessToken, url, attribute).ConfigureAwait(false);
		}

		/// <summary>
		/// Deletes an attribute.
		/// </summary>
		/// <param name="geofenceId">The geofence id attribute to delete</param>
		/// <param name="attributeDefinitionId">The unique attribute definition ID</param>
		/// <param name="accessToken">(Optional) The access token to use for the request.</param>
		public async System.Threading.Tasks.Task RemoveGeofenceAttributeAsync(long geofenceId, long attributeDefinitionId, string accessToken = null)
		{
			// This uses the same addressing as UpdateGeofenceAttributeAsync: the geofence's
			// attribute path plus the definition id.
			string url = GetUrl(ApiMethods.GeofenceAttributes, (ApiQueryParams)null, geofenceId);
			url = AddUrlId(url, attributeDefinitionId); // Attribute definition ID as unique identifier.
			await DeleteAsync<GeofenceAttribute>(accessToken, url, null).ConfigureAwait(false);
		}
	}
}
