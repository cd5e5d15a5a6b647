/*
 * Wraps driver-log, notification, check-in/out, privilege and date-conversion endpoints as async
 * methods on the partial client. Each method builds its URL with GetUrl, rejects a null request
 * body where one is taken, and hands off to the shared GetAsync, PostAsync or PutAsync helpers
 * along with the caller's access token. Methods that take extra filters fold them into the query
 * parameters before the request is sent.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Meldera.Extensibility.ApiClient.Entities;
using FileMode = System.IO.FileMode;

namespace Meldera.Extensibility.ApiClient
{
 public partial class MelderaApiClient
 {
  public virtual async Task<DriverLog[]> GetDriverLog(string accessToken, ApiQueryParams apiQueryParams)
  {
   var url = GetUrl(ApiMethods.DriverLog, apiQueryParams);
   return await GetAsync<DriverLog[]>(accessToken, url, null, apiQueryParams).ConfigureAwait(false);
  }

  public virtual async Task<DriverLog> GetCurrentDriverLog(long assetId, string accessToken, ApiQueryParams apiQueryParams)
  {
   var url = GetUrl(ApiMethods.DriverLogCurrent, apiQueryParams);
   // The URL is already built from the caller's parameters, so the asset id is applied only to the
   // parameters handed to GetAsync.
   apiQueryParams = ApiQueryParamsSetAssetId(assetId, apiQueryParams);
   return await GetAsync<DriverLog>(accessToken, url, null, apiQueryParams).ConfigureAwait(false);
  }

  public virtual async Task<DriverLog[]> GetDriversLog(DateTime? startDate, DateTime? endDate, long[] driverIds, string accessToken, ApiQueryParams apiQueryParams)
  {
   var url = GetUrl(ApiMethods.DriverLog, apiQueryParams);
   // A non-null caller object is changed in place. The URL was built before this step, so it
   // reflects only the caller's original parameters.
   apiQueryParams = apiQueryParams ?? new ApiQueryParams();
   // Each null argument keeps the value already present. For example, a null startDate leaves an
   // existing StartDateTime untouched, while a given endDate overwrites EndDateTime.
   apiQueryParams.StartDateTime = startDate ?? apiQueryParams.StartDateTime;
   apiQueryParams.EndDateTime = endDate ?? apiQueryParams.EndDateTime;
   apiQueryParams.DriverIds = driverIds?.ToList() ?? apiQueryParams.DriverIds;
   return await GetAsync<DriverLog[]>(accessToken, url, null, apiQueryParams).ConfigureAwait(false);
  }

    public async Task PutNotificationsSubscription(NotificationsSubscriptionInfo subscriptionInfo, string accessToken)
    {
      if (subscriptionInfo == null)
        throw new ArgumentNullException("subscriptionInfo");
      await PostAsync<ApiStatusResult>(accessToken, GetUrl(ApiMethods.NotificationsSubscription), subscriptionInfo).ConfigureAwait(false);
    }

    public async Task<NotificationsSettings> GetNotificationsSettings(string accessToken)
    {
      return await GetAsync<NotificationsSettings>(accessToken, GetUrl(ApiMethods.NotificationsSettings)).ConfigureAwait(false);
    }

    public async Task PutNotificationsSettings(NotificationsSettings settings, string accessToken)
    {
      if (settings == null) throw new ArgumentNullException("settings");

      await PutAsync<ApiStatusResult>(accessToken, GetUrl(ApiMethods.NotificationsSettings), settings).ConfigureAwait(false);
    }

    public async Task CheckIn(long assetId, CheckInData checkInData, string accessToken)
    {
      if (checkInData == null) throw new ArgumentNullException("checkInData");

      var url = GetUrl(ApiMethods.CheckIn, extraId: assetId);
      await PostAsync<ApiStatusResult>(accessToken, url, checkInData).ConfigureAwait(false);
    }

    public async Task CheckOut(long assetId, CheckOutData checkOutData, string accessToken)
    {
      if (checkOutData == null) throw new ArgumentNullException("checkOutData");

      var url = GetUrl(ApiMethods.CheckOut, extraId: assetId);
      await PostAsync<ApiStatusResult>(accessToken, url, checkOutData).ConfigureAwait(false);
    }

  #region Privileges

  public async Task<Privilege[]> GetPrivileges(string accessToken)
  {
   return await GetAsync<Privilege[]>(accessToken, GetUrl(ApiMethods.Privileges)).ConfigureAwait(false);
  }
  #endregion

  #region Date / Time

  public async Task<DateResult> GetDate(long divisionId, DateTime dateTime, string accessToken, ApiQueryParams apiQueryParams)
  {
   var url = GetUrl(ApiMethods.ToDate, apiQueryParams);

   if (dateTime != null)
   {
    // Only ordering, selection and filter settings carry over from the caller's parameters; every
    // other field is left at its default.
    var apiParams = new ApiQueryParams
    {
     OrderBy = apiQueryParams?.OrderBy,
     SelectList = apiQueryParams?.SelectList,
     WhereClause = apiQueryParams?.WhereClause
    };
    // Newtonsoft serializes a DateTime as a quoted JSON string, so trimming the quotes leaves bare
    // ISO 8601 text.
    var dateJson = JsonConvert.SerializeObject(dateTime).Trim('"');
    // The date text becomes the raw query string after '?', with no key and no escaping applied
    // here.
    url = $"{url}?{dateJson}";
    return await GetAsync<DateResult>(accessToken, url, divisionId, apiParams).ConfigureAwait(false);
   }
   return await GetAsync<DateResult>(accessToken, url, divisionId, apiQueryParams).ConfigureAwait(false);
  }

  #endregion
 }
}
