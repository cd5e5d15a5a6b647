/*
 * Wraps remote API calls for asset attributes, attribute definitions, and bus and peak date ranges
 * as async methods of the partial client. Each method builds a URL suffix from an ApiMethods entry
 * through GetUrl. It then hands that suffix and the caller's access token to one of the shared
 * GetAsync, PostAsync, PutAsync or DeleteAsync helpers, awaiting with ConfigureAwait(false) so
 * continuations don't need the captured context. Ids reach a request in three ways: as GetAsync's
 * third argument, appended by AddUrlId, or passed to GetUrl as extraId. No state is kept here
 * between calls.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Meldera.Extensibility.ApiClient.Entities;

namespace Meldera.Extensibility.ApiClient
{
    public partial class MelderaApiClient
    {
        #region Methods

        #region Asset

        #region Attributes

        /// <summary>
        /// Attributes
        /// </summary>
        public async Task<AssetAttribute[]> GetAssetAttributesAsync(
            string accessToken,
            ApiQueryParams apiQueryParams)
        {
            // The same query params object is given both to GetUrl and to GetAsync.
            var urlSuffix = GetUrl(ApiMethods.AssetAttributeIndex, apiQueryParams);
            return await GetAsync<AssetAttribute[]>(accessToken, urlSuffix, null, apiQueryParams).ConfigureAwait(false);
        }

        #endregion

        #endregion

        #region AttributeDefinitions

        #region Attribute

        /// <summary>
        /// Attributes
        /// </summary>
        public async Task<AttributeDefinition[]> GetAttributeDefinitionsAsync(
            string accessToken,
            ApiQueryParams apiQueryParams)
        {
            // The list call reuses the AttributesCreate entry and passes null as GetAsync's id
            // argument.
            var urlSuffix = GetUrl(ApiMethods.AttributesCreate, apiQueryParams);
            return await GetAsync<AttributeDefinition[]>(accessToken, urlSuffix, null, apiQueryParams).ConfigureAwait(false);
        }

        /// <summary>
        /// Attributes/{id}
        /// </summary>
        public async Task<AttributeDefinition> GetAttributeDefinitionAsync(
            string accessToken,
            long attributeDefinitionId,
            ApiQueryParams apiQueryParams)
        {
            var urlSuffix = GetUrl(ApiMethods.AttributesCreate, apiQueryParams);
            // The suffix is built exactly as for the list call; only the id handed to GetAsync
            // differs.
            return await GetAsync<AttributeDefinition>(accessToken, urlSuffix, attributeDefinitionId, apiQueryParams).ConfigureAwait(false);
        }

        /// <summary>
        /// Attribute/
        /// </summary>
        public async Task<AttributeDefinition> CreateAttributeDefinitionAsync(
            string accessToken,
            AttributeDefinition attributeDefinition)
        {
            // No query params are used here; the definition itself is the payload argument to
            // PostAsync.
            var urlSuffix = GetUrl(ApiMethods.AttributesCreate);
            return await PostAsync<AttributeDefinition>(accessToken, urlSuffix, attributeDefinition).ConfigureAwait(false);
        }

        /// <summary>
        /// Attribute/{id}
        /// </summary>
        public async Task<AttributeDefinition> UpdateAttributeDefinitionAsync(
            string accessToken, 
            AttributeDefinition attributeDefinition)
        {
            // Checked first because the definition's Id is read to build the URL, so a null is
            // reported as an ArgumentNullException naming the argument rather than as a
            // NullReferenceException.
            if (attributeDefinition == null)
            {
                throw new ArgumentNullException("attributeDefinition");
            }
            // The id is appended to the base suffix, so a definition with Id 42 is sent to the
            // AttributesCreate path plus 42.
            var urlSuffix = AddUrlId(GetUrl(ApiMethods.AttributesCreate), attributeDefinition.Id);
            return await PutAsync<AttributeDefinition>(accessToken, urlSuffix, attributeDefinition).ConfigureAwait(false);
        }

        /// <summary>
        /// Attributes/{id}
        /// </summary>
        public async Task DeleteAttributeDefinitionAsync(
            string accessToken,
            long attributeDefinitionId)
        {
            // Delete has its own ApiMethods entry and passes the id to GetUrl as extraId, not
            // through AddUrlId.
            var urlSuffix = GetUrl(ApiMethods.AttributesDelete, extraId: attributeDefinitionId);
            // The ApiStatusResult type is given to DeleteAsync, but no value is returned to the
            // caller.
            await DeleteAsync<ApiStatusResult>(accessToken, urlSuffix).ConfigureAwait(false);
        }

        #endregion

        #endregion

        #region Bus.BusService

        #region Date

        /// <summary>
        /// Dates
        /// </summary>
        public async Task<DateResult> GetBusDateRangeAsync(
            string accessToken,
            long divisionId,
            DateTime dateTime)
        {
            // Params are built from the arguments, with null passed to the constructor and
            // DivisionIdAsQueryStringParam set to true.
            var queryParams = new ApiQueryParams(null)
            {
                DivisionId = divisionId,
                DivisionIdAsQueryStringParam = true,
                DateTime = dateTime
            };
            // Unlike the attribute calls, the params go only to GetAsync here, not to GetUrl.
            var urlSuffix = GetUrl(ApiMethods.BusDateIndex);
            return await GetAsync<DateResult>(accessToken, urlSuffix, null, queryParams).ConfigureAwait(false);
        }

        /// <summary>
        /// Dates
        /// </summary>
        public async Task<DateResult> GetPeakDateRangeAsync(
            string accessToken,
            long divisionId,
            DateTime dateTime)
        {
            // Identical to the bus range call except for the PeakDateIndex entry used below.
            var queryParams = new ApiQueryParams(null)
            {
                DivisionId = divisionId,
                DivisionIdAsQueryStringParam = true,
                DateTime = dateTime
            };
            var urlSuffix = GetUrl(ApiMethods.PeakDateIndex);
            return await GetAsync<DateResult>(accessToken, urlSuffix, null, queryParams).ConfigureAwait(false);
        }

        #endregion

        #endregion

        #endregion
    }
}
