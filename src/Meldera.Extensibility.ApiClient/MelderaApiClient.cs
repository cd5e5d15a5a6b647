using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Meldera.Extensibility.ApiClient.Entities;

namespace Meldera.Extensibility.ApiClient
{    
    /// <summary>
    /// Implements an Async HttpClient to perform CRUD operations on Meldera API
    /// </summary>
    public partial class MelderaApiClient
    {
        #region Driver Logs
        /// <summary>
        /// Adds a new driver_log
        /// </summary>
        /// <param name="newDriverLog">The Driver</param>
        /// <param name="accessToken">The Meldera user's access token</param>
        /// <returns>If successful, a <see cref="ApiStatusResult"/> with a value of 1</returns>
        /// <response code="200">Successful</response>
        /// <response code="401">Not Authorized</response>
        /// <response code="404">If user token, Company, or Driver not found</response>
        /// <response code="500">An unexpected error occured</response>
        public async Task AddDriverLogAsync(DriverLog newDriverLog, string accessToken)
        {
            var url = GetUrl(ApiMethods.DriverLog);

            // The ApiStatusResult is awaited but discarded, so callers receive no status value
            // from this method.
            await PostAsync<ApiStatusResult>(accessToken, url, newDriverLog).ConfigureAwait(false);
        }
        #endregion Driver Logs

        #region IFTA Reports
        /// <summary>
        /// Returns an IFTA Report
        /// </summary>
        /// <param name="apiQueryParams">The API query params which specifies a range of dates with an ifta jurisdiction code</param>
        /// <response code="200">Successful</response>
        /// <response code="401">Not Authorized</response>
        /// <response code="404">If no odometer data found for driver and time period</response> 

        public async Task<IftaRow[]> GetIftaReportsAsync(ApiQueryParams apiQueryParams, string accessToken)
        {
            // Validation runs before the URL is built or any request is sent.
            ValidateIftaReportParams(apiQueryParams);
            var url = GetUrl(ApiMethods.GetIftaReport, apiQueryParams);
            return await GetAsync<IftaRow[]>(accessToken, url, null, apiQueryParams).ConfigureAwait(false);
        }

        #endregion IFTA Reports

        #region Terminals
        /// <summary>
        /// Returns the terminal prepare response by serial number
        /// </summary>
        /// <param name="serialNo">The unique serial number of the terminal</param>
        /// <param name="apiQueryParams">@see <see cref="ApiQueryParams"/></param>
        /// <param name="accessToken">The Meldera user's access token</param>
        /// <response code="200">Successful</response>
        /// <response code="401">Not Authorized</response>
        /// <response code="404">If Terminal not found</response> 
        public async Task<Terminal> GetTerminalPrepareAsync(string serialNo, ApiQueryParams apiQueryParams, string accessToken)
        {
            // The URL is built from the caller's original query params, before they are replaced
            // on the next line. Swapping these two lines would build the URL from the
            // serial-number params instead.
            var url = GetUrl(ApiMethods.Terminals, apiQueryParams);
            // Only the request below receives the params derived from serialNo. The caller's
            // object is reassigned here, not used again.
            apiQueryParams = GetTerminalPrepareQueryParams(serialNo, apiQueryParams);
            return await GetAsync<Terminal>(accessToken, url, null, apiQueryParams).ConfigureAwait(false);
        }

        #endregion Terminal

    }
}
