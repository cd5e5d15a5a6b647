using System;
using System.Linq;
using System.Threading.Tasks;
using Meldera.Extensibility.ApiClient.Entities;

namespace Meldera.Extensibility.ApiClient
{
	public partial class MelderaApiClient
	{
		/// <summary>
		/// Gets terminal entity
		/// </summary>
		/// <param name="terminalId">Terminal identifier</param>
		/// <param name="apiQueryParams">Query params</param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		public async Task<Terminal> GetTerminalAsync(long terminalId, ApiQueryParams apiQueryParams = null, string accessToken = null)
		{
			// The id goes in the path; the query params are optional.
			var requestUriBuilder = new ApiUriBuilder {Path = "Terminals/" + terminalId, QueryParams = apiQueryParams};
			return await ApiHelpers.HttpGetJsonAsync<Terminal>(_locationClient, requestUriBuilder, accessToken).ConfigureAwait(false);
		}
		
		/// <summary>
		/// Writes TerminalSerialNo into the caller's own params object, which keeps it after the
		/// call; a new object is made only when none is given. Throws on an empty or whitespace
		/// serial number.
		/// </summary>
		private ApiQueryParams GetTerminalPrepareQueryParams(string serialNo, ApiQueryParams queryParams)
		{
			if (string.IsNullOrWhiteSpace(serialNo))
				throw new ArgumentException("SerialNo is empty", "serialNo");
			if (queryParams == null)
				queryParams = new ApiQueryParams();
			queryParams.TerminalSerialNo = serialNo;
			return queryParams;
		}
		
		/// <summary>
		/// Get terminal entities based on provided filtering criteria.
		/// </summary>
		/// <param name="serialNo">Terminal serial number</param>
		/// <param name="apiQueryParams">Query params</param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		/// <exception cref="ArgumentException"><i>serialNo</i> is null or empty</exception>
		public async Task<Terminal> GetTerminalAsync(string serialNo, ApiQueryParams apiQueryParams = null, string accessToken = null)
		{
			// Here the serial number travels as a query filter, not in the path, and one Terminal
			// is expected back.
			var requestUriBuilder = new ApiUriBuilder {Path = "Terminals", QueryParams = GetTerminalPrepareQueryParams(serialNo, apiQueryParams)};
			return await ApiHelpers.HttpGetJsonAsync<Terminal>(_locationClient, requestUriBuilder, accessToken).ConfigureAwait(false);
		}
		
		/// <summary>
		/// Get terminal entities based on provided filtering criteria.
		/// </summary>
		/// <param name="apiQueryParams">Query params</param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		public async Task<Terminal[]> GetTerminalsAsync(ApiQueryParams apiQueryParams = null, string accessToken = null)
		{
			// A serial-number filter must go through GetTerminalAsync(string), which expects a
			// single entity. Params already passed to that overload carry TerminalSerialNo, so
			// reusing them here throws.
			if (apiQueryParams != null && !string.IsNullOrWhiteSpace(apiQueryParams.TerminalSerialNo)) throw new InvalidOperationException("Please use GetTerminalAsync method to get single terminal by serial number");
			var requestUriBuilder = new ApiUriBuilder {Path = "Terminals", QueryParams = apiQueryParams};
			return await ApiHelpers.HttpGetJsonAsync<Terminal[]>(_locationClient, requestUriBuilder, accessToken).ConfigureAwait(false);
		}

		/// <summary>
		/// Add or update (using ID primary key) terminal entities based on provided filtering criteria.
		/// </summary>
		/// <param name="terminal">Terminal to update</param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		/// <returns>Updated terminal entity</returns>
		/// <remarks><i>terminal.Id</i> should be specified to update entity and <i>null</i> to create it. Also <i>terminal.DivisionId</i> is not required for update and will be ignored.</remarks>
		public async Task<Terminal> UpdateTerminalAsync(Terminal terminal, string accessToken = null)
		{
			// Create and update share this PUT; per the remarks, terminal.Id being null or set
			// decides which one happens.
			var requestUriBuilder = new ApiUriBuilder {Path = "Terminals"};
			return await ApiHelpers.HttpPutJsonAsync<Terminal, Terminal>(_locationClient, requestUriBuilder, terminal, accessToken).ConfigureAwait(false);
		}
		
		/// <summary>
		/// Null params throw ArgumentNullException; a missing StartDateTime or EndDateTime throws
		/// ArgumentException. The order of the two dates is not checked.
		/// </summary>
		private static void ValidateIftaReportParams(ApiQueryParams apiQueryParams)
		{
			if (apiQueryParams == null)
				throw new ArgumentNullException("apiQueryParams", "Api query params with both StartDateTime and EndDateTime are expected");
			if (!apiQueryParams.StartDateTime.HasValue || !apiQueryParams.EndDateTime.HasValue)
				throw new ArgumentException("Api query params with both StartDateTime and EndDateTime are expected", "apiQueryParams");
		}
		
		/// <summary>
		/// Get IFTA report
		/// </summary>
		/// <param name="apiQueryParams">Query params. <i>StartDateTime</i> and <i>EndDateTime</i> are <b>required</b></param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		/// <exception cref="ArgumentNullException">Query params are required</exception>
		/// <exception cref="ArgumentException"><i>StartDateTime</i> or <i>EndDateTime</i> is absent</exception>
		public async Task<IftaRow[]> GetIftaReportAsync(ApiQueryParams apiQueryParams = null, string accessToken = null)
		{
			// Runs before any request is built, so calling with the default null params always
			// throws without contacting the server.
			ValidateIftaReportParams(apiQueryParams);
			var requestUriBuilder = new ApiUriBuilder {Path = "IftaReport", QueryParams = apiQueryParams};
			return await ApiHelpers.HttpGetJsonAsync<IftaRow[]>(_locationClient, requestUriBuilder, accessToken).ConfigureAwait(false);
		}
		
		/// <summary>
		/// Gets driver entity
		/// </summary>
		/// <param name="driverId">Driver identifier</param>
		/// <param name="apiQueryParams">Query params</param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		public async Task<Driver> GetDriverAsync(long driverId, ApiQueryParams apiQueryParams = null, string accessToken = null)
		{
			// The driver id goes in the path.
			var requestUriBuilder = new ApiUriBuilder {Path = "Drivers/" + driverId, QueryParams = apiQueryParams};
			return await ApiHelpers.HttpGetJsonAsync<Driver>(_locationClient, requestUriBuilder, accessToken).ConfigureAwait(false);
		}

		/// <summary>
		/// Get driver entities based on provided filtering criteria.
		/// </summary>
		/// <param name="apiQueryParams">Query params</param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		public async Task<Driver[]> GetDriversAsync(ApiQueryParams apiQueryParams = null, string accessToken = null)
		{
			var requestUriBuilder = new ApiUriBuilder {Path = "Drivers", QueryParams = apiQueryParams};
			return await ApiHelpers.HttpGetJsonAsync<Driver[]>(_locationClient, requestUriBuilder, accessToken).ConfigureAwait(false);
		}
		
		/// <summary>
		/// Create manual driver log entity.
		/// </summary>
		/// <param name="newDriverLog">Driver log entity value to create</param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		public async Task CreateDriverLogAsync(DriverLog newDriverLog, string accessToken = null)
		{
			var requestUriBuilder = new ApiUriBuilder {Path = "DriverLogs"};
			// The response body is not read; only the call's completion is awaited.
			await ApiHelpers.HttpPostAsync(_locationClient, requestUriBuilder, newDriverLog, accessToken);
		}

		/// <summary>
		/// Gets driver log entity.
		/// </summary>
		/// <param name="driverLogId">Driver log identifier</param>
		/// <param name="apiQueryParams">Query params</param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		public async Task<DriverLog> GetDriverLogAsync(long driverLogId, ApiQueryParams apiQueryParams = null, string accessToken = null)
		{
			var requestUriBuilder = new ApiUriBuilder {Path = "DriverLogs/" + driverLogId, QueryParams = apiQueryParams};
			return await ApiHelpers.HttpGetJsonAsync<DriverLog>(_locationClient, requestUriBuilder, accessToken).ConfigureAwait(false);
		}
		
		/// <summary>
		/// Get driver log entities based on provided filtering criteria.
		/// </summary>
		/// <param name="apiQueryParams">Query params</param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		public async Task<DriverLog[]> GetDriverLogsAsync(ApiQueryParams apiQueryParams = null, string accessToken = null)
		{
			var requestUriBuilder = new ApiUriBuilder {Path = "DriverLogs", QueryParams = apiQueryParams};
			return await ApiHelpers.HttpGetJsonAsync<DriverLog[]>(_locationClient, requestUriBuilder, accessToken);
		}
		
		/// <summary>
		/// Overwrites any AssetId already on the caller's object and keeps it there after the call;
		/// a new object is made only when none is given.
		/// </summary>
		private static ApiQueryParams ApiQueryParamsSetAssetId(long assetId, ApiQueryParams apiQueryParams)
		{
			if (apiQueryParams == null)
				apiQueryParams = new ApiQueryParams();
			apiQueryParams.AssetId = assetId;
			return apiQueryParams;
		}
		
		/// <summary>
		/// Gets latest asset available driver log entity.
		/// </summary>
		/// <param name="assetId">Asset identifier</param>
		/// <param name="apiQueryParams">Query params</param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		public async Task<DriverLog> GetDriverLogLatestAsync(long assetId, ApiQueryParams apiQueryParams = null, string accessToken = null)
		{
			// The same "DriverLogs/Latest" path as GetDriverLogsLatestAsync, but always narrowed
			// to one asset through the AssetId query param.
			var requestUriBuilder = new ApiUriBuilder {Path = "DriverLogs/Latest", QueryParams = ApiQueryParamsSetAssetId(assetId, apiQueryParams)};
			return await ApiHelpers.HttpGetJsonAsync<DriverLog>(_locationClient, requestUriBuilder, accessToken);
		}
		
		/// <summary>
		/// Get latest asset available driver log entities based on provided filtering criteria.
		/// </summary>
		/// <param name="apiQueryParams">Query params</param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		public async Task<DriverLog[]> GetDriverLogsLatestAsync(ApiQueryParams apiQueryParams = null, string accessToken = null)
		{
			// Filters only by what the caller puts in the params; no asset id is added.
			var requestUriBuilder = new ApiUriBuilder {Path = "DriverLogs/Latest", QueryParams = apiQueryParams};
			return await ApiHelpers.HttpGetJsonAsync<DriverLog[]>(_locationClient, requestUriBuilder, accessToken).ConfigureAwait(false);
		}

		/// <summary>
		/// Configure notification changes subscription of device id.
		/// </summary>
		/// <param name="subscriptionInfo">Device info and notification change request to configure subscription</param>
		/// <param name="accessToken">Access token to use for identification</param>
		public async Task NotificationsSubscribeAsync(NotificationsSubscriptionInfo subscriptionInfo, string accessToken = null)
		{
			var requestUriBuilder = new ApiUriBuilder {Path = "Notifications/Subscribe"};
			await ApiHelpers.HttpPostAsync(_locationClient, requestUriBuilder, subscriptionInfo, accessToken);
		}

		/// <summary>
		/// Gets users notification settings.
		/// </summary>
		/// <param name="accessToken">Access token to use for identification</param>
		public async Task<NotificationsSettings> GetNotificationsSettingsAsync(string accessToken = null)
		{
			var requestUriBuilder = new ApiUriBuilder {Path = "Notifications/Settings"};
			return await ApiHelpers.HttpGetJsonAsync<NotificationsSettings>(_locationClient, requestUriBuilder, accessToken);
		}
		
		/// <summary>
		/// Set new users notification settings.
		/// </summary>
		/// <param name="settings">New notifications settings</param>
		/// <param name="accessToken">Access token to use for identification</param>
		public async Task UpdateNotificationsSettingsAsync(NotificationsSettings settings, string accessToken = null)
		{
			var requestUriBuilder = new ApiUriBuilder {Path = "Notifications/Settings"};
			await ApiHelpers.HttpPutAsync(_locationClient, requestUriBuilder, settings, accessToken);
		}

		/// <summary>
		/// Lone worker report check in.
		/// </summary>
		/// <param name="assetId">Asset id</param>
		/// <param name="checkInData">Check in report data</param>
		/// <param name="accessToken">Access token to use for identification</param>
		public async Task LoneWorkerCheckInAsync(long assetId, CheckInData checkInData, string accessToken = null)
		{
			// The asset id is part of the path, not the body.
			var requestUriBuilder = new ApiUriBuilder {Path = $"LoneWorkerReport/{assetId}/CheckIn"};
			await ApiHelpers.HttpPostAsync(_locationClient, requestUriBuilder, checkInData, accessToken);
		}

		/// <summary>
		/// Lone worker report check out.
		/// </summary>
		/// <param name="assetId">Asset id</param>
		/// <param name="checkOutData">Check out report data</param>
		/// <param name="accessToken">Access token to use for identification</param>
		public async Task LoneWorkerCheckOutAsync(long assetId, CheckOutData checkOutData, string accessToken = null)
		{
			// Mirrors check in: the asset id goes in the path, the check-out data in the body.
			var requestUriBuilder = new ApiUriBuilder {Path = $"LoneWorkerReport/{assetId}/CheckOut"};
			await ApiHelpers.HttpPostAsync(_locationClient, requestUriBuilder, checkOutData, accessToken);
		}

		/// <summary>
		/// Get privileges
		/// </summary>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		public async Task<Privilege[]> GetPrivilegesAsync(string accessToken = null)
		{
			var requestUriBuilder = new ApiUriBuilder {Path = "Privilege"};
			return await ApiHelpers.HttpGetJsonAsync<Privilege[]>(_locationClient, requestUriBuilder, accessToken);
		}
		
		/// <summary>
		/// Convert UTC timestamp to division time zone timestamp.
		/// </summary>
		/// <param name="divisionId">Division id</param>
		/// <param name="dateTime">UTC timestamp to convert</param>
		/// <param name="accessToken">Access token to use for identification</param>
		public async Task<DateResult> ConvertUtcToLocalAsync(long divisionId, DateTime dateTime, string accessToken = null)
		{
			// The value is converted to UTC first, so a Local or Unspecified kind is shifted by
			// the machine's offset. The "O" round-trip format keeps fractional seconds and adds
			// "Z" for UTC.
			var requestUriBuilder = new ApiUriBuilder {Path = "Util/ConvertUtcToLocal/" + divisionId + "/" + dateTime.ToUniversalTime().ToString("O")};
			return await ApiHelpers.HttpGetJsonAsync<DateResult>(_locationClient, requestUriBuilder, accessToken);
		}

		/// <summary>
		/// Convert division time zone timestamp to UTC timestamp.
		/// </summary>
		/// <param name="divisionId">Division id</param>
		/// <param name="dateTime">Division time zone based timestamp to convert</param>
		/// <param name="accessToken">Access token to use for identification</param>
		public async Task<DateResult> ConvertLocalToUtcAsync(long divisionId, DateTime dateTime, string accessToken = null)
		{
			// No conversion is done here: the kind and offset are ignored and the wall-clock value
			// is sent. The "s" format drops fractional seconds.
			var requestUriBuilder = new ApiUriBuilder {Path = "Util/ConvertLocalToUtc/" + divisionId + "/" + dateTime.ToString("s", EntityEx.Culture)};
			return await ApiHelpers.HttpGetJsonAsync<DateResult>(_locationClient, requestUriBuilder, accessToken);
		}

		/// <summary>
		/// Gets attribute definition entity
		/// </summary>
		/// <param name="attributeDefinitionId">Attribute definition identifier</param>
		/// <param name="apiQueryParams">Query params</param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		public async Task<AttributeDefinition> GetAttributeDefinitionAsync(long attributeDefinitionId, ApiQueryParams apiQueryParams = null, string accessToken = null)
		{
			var requestUriBuilder = new ApiUriBuilder {Path = "AttributeDefinitions/" + attributeDefinitionId, QueryParams = apiQueryParams};
			return await ApiHelpers.HttpGetJsonAsync<AttributeDefinition>(_locationClient, requestUriBuilder, accessToken);
		}
		
		/// <summary>
		/// Get attribute definition entities based on provided filtering criteria.
		/// </summary>
		/// <param name="apiQueryParams">Query params</param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		public async Task<AttributeDefinition[]> GetAttributeDefinitionsAsync(ApiQueryParams apiQueryParams = null, string accessToken = null)
		{
			var requestUriBuilder = new ApiUriBuilder {Path = "AttributeDefinitions", QueryParams = apiQueryParams};
			return await ApiHelpers.HttpGetJsonAsync<AttributeDefinition[]>(_locationClient, requestUriBuilder, accessToken);
		}
		
		/// <summary>
		/// Create attribute definition entity.
		/// </summary>
		/// <param name="attributeDefinition">New attribute definition value</param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		/// <returns>Attribute Definition (with Id field filled) on success</returns>
		public async Task<AttributeDefinition> CreateAttributeDefinitionAsync(AttributeDefinition attributeDefinition, string accessToken = null)
		{
			var requestUriBuilder = new ApiUriBuilder {Path = "AttributeDefinitions"};
			return await ApiHelpers.HttpPostJsonAsync<AttributeDefinition, AttributeDefinition>(_locationClient, requestUriBuilder, attributeDefinition, accessToken);
		}

		/// <summary>
		/// Modify attribute definition entity.
		/// </summary>
		/// <param name="attributeDefinition">Attribute definition value to update (by Definition identifier)</param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		/// <returns>Updated attribute definition entity</returns>
		public async Task<AttributeDefinition> UpdateAttributeDefinitionAsync(AttributeDefinition attributeDefinition, string accessToken = null)
		{
			var requestUriBuilder = new ApiUriBuilder {Path = "AttributeDefinitions"};
			return await ApiHelpers.HttpPutJsonAsync<AttributeDefinition, AttributeDefinition>(_locationClient, requestUriBuilder, attributeDefinition, accessToken);
		}

		/// <summary>
		/// Delete attribute definition entity.
		/// </summary>
		/// <param name="attributeDefinitionId">Attribute definition entity identifier</param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		public async Task DeleteAttributeDefinitionAsync(long attributeDefinitionId, string accessToken = null)
		{
			// Deletion is a POST to a ".../Delete" path with no body, not an HTTP DELETE.
			var requestUriBuilder = new ApiUriBuilder {Path = "AttributeDefinitions/" + attributeDefinitionId + "/Delete"};
			await ApiHelpers.HttpPostAsync(_locationClient, requestUriBuilder, accessToken);
		}

		/// <summary>
		/// Get asset attributes based on provided filtering criteria.
		/// </summary>
		/// <param name="apiQueryParams">Query params</param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		public async Task<AssetAttribute[]> GetAssetsAttributesAsync(ApiQueryParams apiQueryParams = null, string accessToken = null)
		{
			var requestUriBuilder = new ApiUriBuilder {Path = "AssetAttributes", QueryParams = apiQueryParams};
			return await ApiHelpers.HttpGetJsonAsync<AssetAttribute[]>(_locationClient, requestUriBuilder, accessToken).ConfigureAwait(false);
		}

		/// <summary>
		/// Get asset attributes by asset id based on provided filtering criteria.
		/// </summary>
		/// <param name="assetId">Asset id</param>
		/// <param name="apiQueryParams">Query params</param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		public async Task<AssetAttribute[]> GetAssetAttributesAsync(long assetId, ApiQueryParams apiQueryParams = null, string accessToken = null)
		{
			// The asset id goes in the path, so the query params only filter that asset's
			// attributes.
			var requestUriBuilder = new ApiUriBuilder {Path = $"Assets/{assetId}/Attributes", QueryParams = apiQueryParams};
			return await ApiHelpers.HttpGetJsonAsync<AssetAttribute[]>(_locationClient, requestUriBuilder, accessToken);
		}
		
		/// <summary>
		/// Create asset attribute entity.
		/// </summary>
		/// <param name="attribute">New asset attribute value</param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		/// <returns>Asset Attribute value on success</returns>
		public async Task<AssetAttribute> CreateAssetAttributeAsync(AssetAttribute attribute, string accessToken = null)
		{
			var requestUriBuilder = new ApiUriBuilder {Path = "AssetAttributes"};
			return await ApiHelpers.HttpPostJsonAsync<AssetAttribute, AssetAttribute>(_locationClient, requestUriBuilder, attribute, accessToken);
		}

		/// <summary>
		/// Modify asset attribute entity.
		/// </summary>
		/// <param name="attribute">Asset attribute value to update (by AttributeDefinitionId and AssetId)</param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		/// <returns>Updated asset attribute entity</returns>
		public async Task<AssetAttribute> UpdateAssetAttributeAsync(AssetAttribute attribute, string accessToken = null)
		{
			var requestUriBuilder = new ApiUriBuilder {Path = "AssetAttributes"};
			return await ApiHelpers.HttpPutJsonAsync<AssetAttribute, AssetAttribute>(_locationClient, requestUriBuilder, attribute, accessToken);
		}

		/// <summary>
		/// Delete asset attribute entity.
		/// </summary>
		/// <param name="assetId">Asset identifier</param>
		/// <param name="attributeDefinitionId">Attribute definition entity identifier</param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		public async Task DeleteAssetAttributeAsync(long assetId, long attributeDefinitionId, string accessToken = null)
		{
			// The path puts attributeDefinitionId before assetId, the reverse of the parameter
			// order.
			var requestUriBuilder = new ApiUriBuilder {Path = $"AssetAttributes/{attributeDefinitionId}/{assetId}/Delete"};
			await ApiHelpers.HttpPostAsync(_locationClient, requestUriBuilder, accessToken);
		}

		/// <summary>
		/// Get division attributes based on provided filtering criteria.
		/// </summary>
		/// <param name="apiQueryParams">Query params</param>
		/// <param name="accessToken">Access token to use for identification and division authorization</param>
		public async Task<DivisionAttribute[]> GetDivisionsAttributesAsync(ApiQueryParams apiQueryParams = null, string accessToken = null)
		{
			// The answer is deserialized as an array, even when the filter matches one attribute.
			var requestUriBuilder = new ApiUriBuilder {Path = "DivisionAttributes", QueryParams = apiQueryParams};
			return await ApiHelpers.HttpGetJsonAsync<DivisionAttribute[]>(_locationClient, requestUriBuilder, accessToken);
		}
	}
}
