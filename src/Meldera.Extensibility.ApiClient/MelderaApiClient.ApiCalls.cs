using System;
using System.Net.Http;
using System.Threading.Tasks;
using Meldera.Extensibility.ApiClient.BusinessLogic;
using Meldera.Extensibility.ApiClient.Entities;
using Meldera.Extensibility.ApiClient.Exceptions;
using System.Collections.Generic;
using System.Globalization;

namespace Meldera.Extensibility.ApiClient
{
    public partial class MelderaApiClient
    {
        #region Private Methods

        private T ParseJson<T>(ApiRequest request, ApiResponse response) where T : class
        {
            if (response == null) throw new ArgumentNullException("response");

            // A not-found answer is not an error. It yields an empty array or null, and no
            // deserialization is attempted.
            if (this.IsNotFoundResponse(response.ResponseData))
            {
               // Only true arrays get an empty result; a List<T> is not an array and gets null
               // like any other class.
               if (typeof(T).IsArray)
                {
                    // For Asset[] the element type is Asset, which gives a zero-length Asset[].
                    Type type = typeof(T).GetElementType();
                    var result = Array.CreateInstance(type, 0);
                    
                    // An Array cannot be cast to T directly, so the cast goes through object.
                    return (T)(object)result; //returns an empty array
                }
                                        
                // T is a class, so default(T) is null.
                return default(T); //returns null if not found         

            }
            try
            {

                return this.Deserialize<T>(response.ResponseData);

            }
            catch (Exception ex)
            {
                // Any deserialization failure surfaces as MelderaApiParseException, with the
                // original as the inner exception and the request and response attached.
                throw new MelderaApiParseException(request, response, null, FailedToParseResponseError, ex);
            }

        }

        private void HandleApiStatusResult(ApiRequest request, ApiResponse response)
        {
            if (response == null) throw new ArgumentNullException("response");

            // Still null when the catch runs, since it is assigned only after deserializing
            // succeeds.
            ApiStatusResult statusResult = null;

            try
            {

                statusResult = this.Deserialize<ApiStatusResult>(response.ResponseData);

            }
            catch (Exception ex)
            {
                throw new MelderaApiParseException(request, response, statusResult, FailedToParseResponseError, ex);             
           }

            //check the status result for errors
            if (statusResult.ErrorCodeEnum != ApiErrorCodes.NoError)
            {
                // Every code but NoError fails the call, Unknown included; the message carries the
                // raw ErrorCode.
                throw new MelderaApiParseException(request, response, statusResult, "API server returned error: " + statusResult.ErrorCode, null);
            }
        }


        private long? GetDivisionId(ApiQueryParams queryParams)
        {
            // Without query parameters, the address has no division segment.
            if (queryParams == null)
                return null;

            return queryParams.DivisionId;
        }

        private string GetUrl(ApiMethods method, long? divisionId = null, long? extraId = null)
        {
            string url = _resourceServerUrl;

            // The division comes first as its own segment, e.g. base + "42/" + the method's
            // address.
            if (divisionId != null)
                url += divisionId.Value.ToString(CultureInfo.InvariantCulture) + "/";

            if (extraId != null)
            {
                // A template holding {0} takes the id in place, e.g. "Items/{0}/Details" with 7
                // gives "Items/7/Details". Other addresses get the id appended as a last segment.
                url += _dataUrls[method].Contains("{0}") ? string.Format(_dataUrls[method], extraId) : AddUrlId(_dataUrls[method], extraId.Value);               
                
            }else
                url += _dataUrls[method];

            return url;
        }
        private string AddUrlId(string url, string extraId)
        {
            url += url.EndsWith("/") ? extraId : "/" + extraId;
            return url;
        }

        private string AddUrlId(string url, long extraId)
        {
            // A slash is added only when missing, so "Assets" or "Assets/" with 7 both give
            // "Assets/7".
            url += url.EndsWith("/") ? extraId.ToString(CultureInfo.InvariantCulture) : "/"+ extraId.ToString(CultureInfo.InvariantCulture);
            return url;
        }

        private string GetUrl(ApiMethods method, ApiQueryParams queryParams, long? extraId = null)
        {
            // Only the division is taken from the query parameters for the address.
            return GetUrl(method, GetDivisionId(queryParams), extraId);
        }
        #endregion
        
        #region Asset API Methods

        /// <summary>
        /// Create a new Asset
        /// </summary>
        /// <param name="newAsset"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task<Asset> CreateAssetAsync(Asset newAsset, string accessToken = null)
        {
            // With no division and no id, the new asset is posted to the collection address.
            var url = GetUrl(ApiMethods.Assets);
            var request = new ApiRequest(HttpMethod.Post, url, accessToken);

            // T is inferred from newAsset, so the asset is the JSON body and the answer is parsed
            // as an Asset.
            var result = await _newClient.MakeApiCallAsync(request, newAsset).ConfigureAwait(false);
            return result.Data;
        }

       /// <summary>
       /// Retrieve a single Asset
       /// </summary>
       /// <param name="assetId"></param>
       /// <param name="apiQueryParams"></param>
       /// <param name="accessToken"></param>
       /// <returns></returns>
        public async Task<Asset> GetAssetAsync(long assetId, ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            var url = GetUrl(ApiMethods.Assets, apiQueryParams, assetId);
            // The query parameters both set the address's division and go with the request.
            var request = new ApiRequest(HttpMethod.Get, url, accessToken, apiQueryParams);

            var result = await _newClient.MakeApiCallAsync<Asset>(request).ConfigureAwait(false);
            return result.Data;
        }


        /// <summary>
        /// Retrieves a list of all assets based on the filters in the ApiQueryParam
        /// </summary>
        /// <param name="apiQueryParams"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task<Asset[]> GetAssetsAsync(ApiQueryParams apiQueryParams = null,
            string accessToken = null)
        {
            var url = GetUrl(ApiMethods.Assets, apiQueryParams);
            var request = new ApiRequest(HttpMethod.Get, url, accessToken, apiQueryParams);

            // The answer is parsed as a list and copied to an array; a null result stays null.
            var result = await _newClient.MakeApiCallAsync<List<Asset>>(request).ConfigureAwait(false);
            return result.Data?.ToArray();
        }



        /// <summary>
        /// Updates the asset with the values in the asset object
        /// </summary>
        /// <param name="asset"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task<Asset> UpdateAssetAsync(Asset asset, string accessToken = null)
        {
            if (asset == null)
                throw new ArgumentNullException("asset");

            // The id goes into the address, so an update without one is refused before any
            // request.
            if (asset.Id == null)
                throw new ArgumentException("Unique Id is required for updating.");

           

            // The cast picks the ApiQueryParams overload; a bare null would match both overloads
            // and not compile.
            var url = GetUrl(ApiMethods.Assets, (ApiQueryParams)null, asset.Id);
            var request = new ApiRequest(HttpMethod.Put, url, accessToken);

            // The whole asset is the body, and the answer is parsed as the updated Asset.
            var result = await _newClient.MakeApiCallAsync(request, asset).ConfigureAwait(false);
            return result.Data;
        }


        /// <summary>
        /// Updates the asset's Virtual Odometer Value with an offset
        /// <para>When using a delta to adjust the value, it will use the last value received by TRAK-TAC as the base value</para>
        /// </summary>
        /// <param name="assetId"></param>
        /// <param name="odometerData"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task UpdateAssetOdometerAsync(long assetId, VirtualOdometerData odometerData, string accessToken = null)
        {
            if (odometerData == null)
                throw new ArgumentNullException("odometerData");

            var url = GetUrl(ApiMethods.Assets, (ApiQueryParams)null, assetId);

            // The suffix follows the asset id, e.g. an address ending in "/7" becomes
            // ".../7/Odometers".
            url +="/Odometers";


            var request = new ApiRequest(HttpMethod.Put, url, accessToken);
            // The answer is parsed as VirtualOdometerData and discarded.
            await _newClient.MakeApiCallAsync(request, odometerData).ConfigureAwait(false);
            
        }

        /// <summary>
        /// Updates the asset's Virtual Hourmeter Value with an offset
        /// <para>When using a delta to adjust the value, it will use the last value received by TRAK-TAC as the base value</para>
        /// </summary>
        /// <param name="assetId"></param>
        /// <param name="hourmeterData"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task UpdateAssetHourmeterAsync(long assetId, VirtualHourmeterData hourmeterData, string accessToken = null)
        {
            if (hourmeterData == null)
                throw new ArgumentNullException("hourmeterData");
         
            var url = GetUrl(ApiMethods.Assets, (ApiQueryParams)null, assetId);

            // Same layout as the odometer address, with this suffix after the id.
            url += "/HourMeters";


            var request = new ApiRequest(HttpMethod.Put, url, accessToken);
            await _newClient.MakeApiCallAsync(request, hourmeterData).ConfigureAwait(false);

        }
        #endregion

        #region Status API Methods


        /// <summary>
        /// Retrieve a status by unique Id
        /// </summary>
        /// <param name="statusId"></param>
        /// <param name="apiQueryParams"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task<Status> GetStatusAsync(long statusId, ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            var url = GetUrl(ApiMethods.Statuses, apiQueryParams, statusId);
            var request = new ApiRequest(HttpMethod.Get, url, accessToken, apiQueryParams);

           var result = await _newClient.MakeApiCallAsync<Status>(request).ConfigureAwait(false);
            return result.Data;
         
        }


       /// <summary>
       /// Retrieve the latest status for a given Asset
       /// </summary>
       /// <param name="assetId"></param>
       /// <param name="apiQueryParams"></param>
       /// <param name="accessToken"></param>
       /// <returns></returns>
        public async Task<Status> GetStatusLatestAsync(long assetId, ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            // The asset id is the extra segment of the latest-status address.
            var url = GetUrl(ApiMethods.LatestStatuses, apiQueryParams, assetId);
            var request = new ApiRequest(HttpMethod.Get, url, accessToken, apiQueryParams);

            var result = await _newClient.MakeApiCallAsync<Status>(request).ConfigureAwait(false);
            return result.Data;
          

        }

        /// <summary>
        /// Retrieves a list of latest Statuses for the given DivisionID in the ApiQueryParams object
        /// </summary>
        /// <param name="apiQueryParams"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task<Status[]> GetStatusesLatestAsync(ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            // Without an id, the same address lists the latest statuses, scoped by the division in
            // the query parameters.
            var url = GetUrl(ApiMethods.LatestStatuses, apiQueryParams);
            var request = new ApiRequest(HttpMethod.Get, url, accessToken, apiQueryParams);

            var result = await _newClient.MakeApiCallAsync<List<Status>>(request).ConfigureAwait(false);
            return result.Data?.ToArray();
        }


        /// <summary>
        /// Retrieve a list of audit statuses for the given Asset within the given date stamps in ApiQueryParams object
        /// </summary>
        /// <param name="assetId"></param>
        /// <param name="apiQueryParams"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task<Status[]> GetStatusesAsync(long assetId, ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            // This is a separate address from the one GetStatusAsync and CreateStatusAsync use,
            // keyed by the asset id.
            var url = GetUrl(ApiMethods.StatusesGet, apiQueryParams, assetId);
            var request = new ApiRequest(HttpMethod.Get, url, accessToken, apiQueryParams);

           var result = await _newClient.MakeApiCallAsync<List<Status>>(request).ConfigureAwait(false);
            return result.Data?.ToArray();

        }

        /// <summary>
        /// Creates a new audit status
        /// </summary>
        /// <param name="newStatus"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task CreateStatusAsync(Status newStatus, string accessToken = null)
        {
            var url = GetUrl(ApiMethods.Statuses);
            var request = new ApiRequest(HttpMethod.Post, url, accessToken);

            // The answer is parsed as a Status and discarded.
            await _newClient.MakeApiCallAsync(request, newStatus).ConfigureAwait(false);
            

        }

        #endregion

        #region Division API Methods


        /// <summary>
        /// Retrieve a single Division
        /// </summary>
        /// <param name="requiredDivisionId"></param>
        /// <param name="apiQueryParams"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task<Division> GetDivisionAsync(long requiredDivisionId, ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            // The query parameters' division is left out of the address, which holds only the
            // requested id; the parameters still go with the request.
            var url = GetUrl(ApiMethods.Divisions, (ApiQueryParams)null, requiredDivisionId); 
            var request = new ApiRequest(HttpMethod.Get, url, accessToken, apiQueryParams);

            var result = await _newClient.MakeApiCallAsync<Division>(request).ConfigureAwait(false);
            return result.Data;
        }

        /// <summary>
        /// Retrieves a list of Divisions through ApiQueryParams when the Data Access Key is a Master Server Credentials
        /// </summary>
        /// <param name="apiQueryParams"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task<Division[]> GetDivisionsAsync(ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            // Here the division in the query parameters does prefix the address.
            var url = GetUrl(ApiMethods.Divisions, apiQueryParams);
            var request = new ApiRequest(HttpMethod.Get, url, accessToken, apiQueryParams);

            var result = await _newClient.MakeApiCallAsync<List<Division>>(request).ConfigureAwait(false);
            return result.Data?.ToArray();

        }

        #endregion

        #region Alert API Methods

        /// <summary>
        /// Retrieve a Single Alert
        /// </summary>
        /// <param name="alertId"></param>
        /// <param name="apiQueryParams"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task<Alert> GetAlertAsync(long alertId, ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            var url = GetUrl(ApiMethods.Alerts, apiQueryParams, alertId);
            var request = new ApiRequest(HttpMethod.Get, url, accessToken, apiQueryParams);

            var result = await _newClient.MakeApiCallAsync<Alert>(request).ConfigureAwait(false);
            return result.Data;
        }


       /// <summary>
       /// Retrieves a list of alerts for based on the parameters in the ApiQueryParams Object
       /// </summary>
       /// <param name="apiQueryParams"></param>
       /// <param name="accessToken"></param>
       /// <returns></returns>
        public async Task<Alert[]> GetAlertsAsync(ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            var url = GetUrl(ApiMethods.Alerts, apiQueryParams);
            var request = new ApiRequest(HttpMethod.Get, url, accessToken, apiQueryParams);

            var result = await _newClient.MakeApiCallAsync<List<Alert>>(request).ConfigureAwait(false);
            return result.Data?.ToArray();
        }

        #endregion 

        #region AssetGroup API Methods

        /// <summary>
        /// Creates a new asset group
        /// </summary>
        /// <param name="newAssetGroup"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task<AssetGroup> CreateAssetGroupAsync(AssetGroup newAssetGroup, string accessToken = null)
        {
            // With no division segment, the group is posted to the collection address.
            var url = GetUrl(ApiMethods.AssetGroups);
            var request = new ApiRequest(HttpMethod.Post, url, accessToken);

            // The answer is parsed as the created AssetGroup.
            var result = await _newClient.MakeApiCallAsync(request, newAssetGroup).ConfigureAwait(false);
            return result.Data;

        }



        /// <summary>
        /// Retrieve a single Asset Group
        /// </summary>
        /// <param name="assetGroupId"></param>
        /// <param name="apiQueryParams"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task<AssetGroup> GetAssetGroupAsync(long assetGroupId, ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            var url = GetUrl(ApiMethods.AssetGroups, apiQueryParams, assetGroupId);
            var request = new ApiRequest(HttpMethod.Get, url, accessToken, apiQueryParams);

            var result = await _newClient.MakeApiCallAsync<AssetGroup>(request).ConfigureAwait(false);
            return result.Data;

        }

       /// <summary>
       /// Retrieve a list of asset groups for the given DivisionId in ApiQueryParams Object
       /// </summary>
       /// <param name="apiQueryParams"></param>
       /// <param name="accessToken"></param>
       /// <returns></returns>
        public async Task<AssetGroup[]> GetAssetGroupsAsync(ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            var url = GetUrl(ApiMethods.AssetGroups, apiQueryParams);
            var request = new ApiRequest(HttpMethod.Get, url, accessToken, apiQueryParams);

            var result = await _newClient.MakeApiCallAsync<List<AssetGroup>>(request).ConfigureAwait(false);
            return result.Data?.ToArray();
         

        }

        #endregion

        #region Driver Group API Methods


        /// <summary>
        /// Retrieve a Driver Group using the unique driver group Id
        /// </summary>
        /// <param name="driverGroupId"></param>
        /// <param name="apiQueryParams"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task<DriverGroup> GetDriverGroupAsync(long driverGroupId, ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            

            // The id is the extra path segment, after any division from the query parameters.
            var url = GetUrl(ApiMethods.DriverGroups, apiQueryParams, driverGroupId);
            var request = new ApiRequest(HttpMethod.Get, url, accessToken, apiQueryParams);

            var result = await _newClient.MakeApiCallAsync<DriverGroup>(request).ConfigureAwait(false);
            return result.Data;
        }


        /// <summary>
        /// Retrieves a list of driver groups for the given asset based on the ApiQueryParams object values
        /// </summary>
        /// <param name="apiQueryParams"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task<DriverGroup[]> GetDriverGroupsAsync(ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            var url = GetUrl(ApiMethods.DriverGroups, apiQueryParams);
            var request = new ApiRequest(HttpMethod.Get, url, accessToken, apiQueryParams);

            var result = await _newClient.MakeApiCallAsync<List<DriverGroup>>(request).ConfigureAwait(false);
            return result.Data?.ToArray();
        }

        #endregion
        
        #region Geofence API Methods


        /// <summary>
        /// Retrieve a Geofence using the unique Id
        /// </summary>
        /// <param name="geofenceId"></param>
        /// <param name="apiQueryParams"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task<Geofence> GetGeofenceAsync(long geofenceId, ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            var url = GetUrl(ApiMethods.Geofences, apiQueryParams, geofenceId);
            var request = new ApiRequest(HttpMethod.Get, url, accessToken, apiQueryParams);

            var result = await _newClient.MakeApiCallAsync<Geofence>(request).ConfigureAwait(false);
            return result.Data;
        }

        /// <summary>
        /// Returns a list of all Geofences for the given division in the ApiQueryParams Object
        /// </summary>
        /// <param name="apiQueryParams"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task<Geofence[]> GetGeofencesAsync(ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            var url = GetUrl(ApiMethods.Geofences, apiQueryParams);
            var request = new ApiRequest(HttpMethod.Get, url, accessToken, apiQueryParams);

            var result = await _newClient.MakeApiCallAsync<List<Geofence>>(request).ConfigureAwait(false);
            return result.Data?.ToArray();
        }

        #endregion

        #region Messaging and Messages

        #region Incoming Messages

        /// <summary>
        /// Retrieve a single incoming message
        /// </summary>
        /// <param name="messageId"></param>
        /// <param name="apiQueryParams"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task<IncomingMessage> GetIncomingMessageAsync(long messageId, ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            var url = GetUrl(ApiMethods.IncomingMessages, apiQueryParams, messageId);
            var request = new ApiRequest(HttpMethod.Get, url, accessToken, apiQueryParams);

            var result = await _newClient.MakeApiCallAsync<IncomingMessage>(request).ConfigureAwait(false);
            return result.Data;
        }

       /// <summary>
       /// Retrieves a list of incoming messages 
       /// </summary>
       /// <param name="apiQueryParams"></param>
       /// <param name="accessToken"></param>
       /// <returns></returns>
        public async Task<IncomingMessage[]> GetIncomingMessagesAsync(ApiQueryParams apiQueryParams = null, string accessToken = null)
        {

            var url = GetUrl(ApiMethods.IncomingMessages, apiQueryParams);
            var request = new ApiRequest(HttpMethod.Get, url, accessToken, apiQueryParams);

            var result = await _newClient.MakeApiCallAsync<List<IncomingMessage>>(request).ConfigureAwait(false);
            return result.Data?.ToArray();
        }

        /// <summary>
        /// Creates a new incoming message
        /// </summary>
        /// <param name="newMessage"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task CreateIncomingMessageAsync(IncomingMessage newMessage, string accessToken = null)
        {
            var url = GetUrl(ApiMethods.IncomingMessages);
            var request = new ApiRequest(HttpMethod.Post, url, accessToken);

            // The answer is parsed as an IncomingMessage and discarded.
            await _newClient.MakeApiCallAsync(request, newMessage).ConfigureAwait(false);

        }

        #endregion

        #region Outgoing Messages


        /// <summary>
        /// Retrieve a single outgoing message
        /// </summary>
        /// <param name="messageId"></param>
        /// <param name="apiQueryParams"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task<OutgoingMessage> GetOutgoingMessageAsync(long messageId, ApiQueryParams apiQueryParams = null, string accessToken = null)
        {
            var url = GetUrl(ApiMethods.OutgoingMessages, apiQueryParams, messageId);
            var request = new ApiRequest(HttpMethod.Get, url, accessToken, apiQueryParams);

            var result = await _newClient.MakeApiCallAsync<OutgoingMessage>(request).ConfigureAwait(false);
            return result.Data;
        }

       /// <summary>
       /// Retrieves a list of outgoing messages for the given division in the ApiQueryParams Object
       /// </summary>
       /// <param name="apiQueryParams"></param>
       /// <param name="accessToken"></param>
       /// <returns></returns>
        public async Task<OutgoingMessage[]> GetOutgoingMessagesAsync(ApiQueryParams apiQueryParams = null,
            string accessToken = null)
        {
            var url = GetUrl(ApiMethods.OutgoingMessages, apiQueryParams);
            var request = new ApiRequest(HttpMethod.Get, url, accessToken, apiQueryParams);

            var result = await _newClient.MakeApiCallAsync<List<OutgoingMessage>>(request).ConfigureAwait(false);
            return result.Data?.ToArray();
        }



        /// <summary>
        /// Create a new outgoing message
        /// </summary>
        /// <param name="newMessage"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task CreateOutgoingMessageAsync(OutgoingMessage newMessage, string accessToken = null)
        {
            var url = GetUrl(ApiMethods.OutgoingMessages);
            var request = new ApiRequest(HttpMethod.Post, url, accessToken);

            // The answer is parsed as an OutgoingMessage and discarded.
            await _newClient.MakeApiCallAsync(request, newMessage).ConfigureAwait(false);

        }

        #endregion

        #endregion

        #region Terminal API Methods

        /// <summary>
        /// Create a new Terminal
        /// </summary>
        /// <param name="newTerminal"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public async Task<Terminal> CreateTerminalAsync(Terminal newTerminal, string accessToken = null)
        {
            var url = GetUrl(ApiMethods.Terminals);
            var request = new ApiRequest(HttpMethod.Post, url, accessToken);

            // The answer is parsed as a Terminal, as the server returns it.
            var result =  await _newClient.MakeApiCallAsync(request, newTerminal).ConfigureAwait(false);
            
            return result.Data;

        }

        #endregion
    }
}
