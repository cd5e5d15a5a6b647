using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Meldera.Extensibility.ApiClient.Infrastructure.Core;
using Meldera.Extensibility.ApiClient.Attributes;
using Meldera.Extensibility.ApiClient.Entities;

namespace Meldera.Extensibility.ApiClient
{    
    /// <summary>
    /// Implements an Async HttpClient to perform CRUD operations on Meldera API
    /// </summary>
    public partial class MelderaApiClient
    {
        #region Drivers
        /// <summary>
        /// Returns a filtered, sorted and paged list of Drivers for the context group with the company header
        /// </summary>
        /// <param name="apiQueryParams">@see <see cref="ApiQueryParams"/></param>
        /// <param name="accessToken">The Meldera user's access token</param>
        /// <returns>List of <see cref="Driver"/></returns>
        /// <response code="200">Successful</response>
        /// <response code="401">Not Authorized</response>

        public async Task<Driver[]> GetDriversAsync(ApiQueryParams apiQueryParams, string accessToken)
        {
            var url = GetUrl(ApiMethods.Drivers, apiQueryParams);
            return await GetAsync<Driver[]>(accessToken, url, null, apiQueryParams);
        }

        /// <summary>
        /// Returns an individual driver by driver id
        /// </summary>
        /// <param name="driverId">The Meldera generated unique id for the driver</param>
        /// <param name="apiQueryParams">@see <see cref="ApiQueryParams"/></param>
        /// <param name="accessToken">The Meldera user's access token</param>
        /// <returns>If successfull <see cref="Driver"/></returns>
        /// <response code="200">Successful</response>
        /// <response code="401">Not Authorized</response>
        /// <response code="404">If Driver not found</response>

        public async Task<Driver> GetDriverAsync(long driverId, ApiQueryParams apiQueryParams, string accessToken)
        {
            var url = GetUrl(ApiMethods.Drivers, apiQueryParams);
            return await GetAsync<Driver>(accessToken, url, driverId, apiQueryParams);
        }

        #endregion Drivers

        #region Driver Logs
        /// <summary>
        /// Returns a filtered, sorted and paged list of Driver Logs for the context group with the company header
        /// </summary>
        /// <param name="apiQueryParams">@see <see cref="ApiQueryParams"/></param>
        /// <param name="accessToken">The Meldera user's access token</param>
        /// <returns>List of <see cref="DriverLog"/></returns>
        /// <response code="200">Successful</response>
        /// <response code="401">Not Authorized</response>

        public async Task<DriverLog[]> GetDriverLogsAsync(ApiQueryParams apiQueryParams, string accessToken)
        {
            var url = GetUrl(ApiMethods.DriverLogs, apiQueryParams);
            return await GetAsync<DriverLog[]>(accessToken, url, null, apiQueryParams);
        }

        /// <summary>
        /// Returns an individual driver_log by id
        /// </summary>
        /// <param name="driverLogId">The Meldera generated unique id for the driverLog</param>
        /// <param name="apiQueryParams">@see <see cref="ApiQueryParams"/></param>
        /// <param name="accessToken">The Meldera user's access token</param>
        /// <returns>If successful, a <see cref="DriverLog"/></returns>
        /// <response code="200">Successful</response>
        /// <response code="401">Not Authorized</response>
        /// <response code="404">If user token, Company, or Driver not found</response>
        public async Task<DriverLog> GetDriverLogAsync(long driverLogId, ApiQueryParams apiQueryParams, string accessToken)
        {
            var url = GetUrl(ApiMethods.DriverLogs, apiQueryParams);
            return await GetAsync<DriverLog>(accessToken, url, driverLogId, apiQueryParams);
        }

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

            await PostAsync<ApiStatusResult>(accessToken, url, newDriverLog);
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
            ValidateIftaReportParams(apiQueryParams);
            var url = GetUrl(ApiMethods.GetIftaReport, apiQueryParams);
            return await GetAsync<IftaRow[]>(accessToken, url, null, apiQueryParams);
        }

        #endregion IFTA Reports

        #region Terminals
        /// <summary>
        /// Returns a filtered, sorted and paged list of Terminals for the context group with the company header
        /// </summary>
        /// <param name="apiQueryParams">@see <see cref="ApiQueryParams"/></param>
        /// <param name="accessToken">The Meldera user's access token</param>
        /// <returns>If successfull a list of <see cref="Terminal"/></returns>
        /// <response code="200">Successful</response>
        /// <response code="401">Not Authorized / User token not found</response>
        /// <response code="404">Specified Company not found</response>
        public async Task<Terminal[]> GetTerminalsAsync(ApiQueryParams apiQueryParams, string accessToken)
        {
            if (apiQueryParams != null && !string.IsNullOrWhiteSpace(apiQueryParams.TerminalSerialNo)) throw new InvalidOperationException("Please use GetTerminalAsync method to get single terminal by serial number");

            var url = GetUrl(ApiMethods.Terminals, apiQueryParams);
            return await GetAsync<Terminal[]>(accessToken, url, null, apiQueryParams);
        }

        /// <summary>
        /// Returns an individual terminal by terminal id
        /// </summary>
        /// <param name="terminalId">The Meldera generated unique id for the terminal</param>
        /// <param name="apiQueryParams">@see <see cref="ApiQueryParams"/></param>
        /// <param name="accessToken">The Meldera user's access token</param>
        /// <returns>If successfull <see cref="Terminal"/></returns>
        /// <response code="200">Successful</response>
        /// <response code="401">Not Authorized</response>
        /// <response code="404">If Terminal not found</response> 
        public async Task<Terminal> GetTerminalAsync(long terminalId, ApiQueryParams apiQueryParams, string accessToken)
        {
            var url = GetUrl(ApiMethods.Terminals, apiQueryParams);
            return await GetAsync<Terminal>(accessToken, url, terminalId, apiQueryParams);
        }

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
            var url = GetUrl(ApiMethods.Terminals, apiQueryParams);
            apiQueryParams = GetTerminalPrepareQueryParams(serialNo, apiQueryParams);
            return await GetAsync<Terminal>(accessToken, url, null, apiQueryParams);
        }

        /// <summary>
        /// Updates a terminal by id
        /// </summary>
        /// <param name="terminal">The term object including the term_id</param>
        /// <param name="accessToken">The Meldera user's access token</param>
        /// <returns>If successful, a updated <see cref="Terminal"/> containing the new information</returns>
        /// <response code="200">Successful</response>
        /// <response code="401">Not Authorized</response>
        /// <response code="404">The given terminal id not found</response>
        public async Task<Terminal> UpdateTerminalAsync(Terminal terminal, string accessToken)
        {
            var url = GetUrl(ApiMethods.Terminal);

            var result = await PutAsync<Terminal>(accessToken, url, terminal);
            return result;
        }
        #endregion Terminal

    }
}
