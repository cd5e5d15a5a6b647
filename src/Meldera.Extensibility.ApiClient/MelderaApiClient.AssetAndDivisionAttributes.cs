using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Meldera.Extensibility.ApiClient.Entities;

namespace Meldera.Extensibility.ApiClient
{
    public partial class MelderaApiClient
    {
        #region Asset - attributes

        /// <summary>
        ///     Gets the attributes assigned to the Asset
        /// </summary>
        /// 
        /// <param name="assetId">ID of the Asset</param>
        /// <param name="apiQueryParams">
        ///     Additional query parameters.
        ///     <para/>
        ///     May be NULL.
        /// </param>
        /// <param name="accessToken">The access token used for the request.</param>
        /// 
        /// <returns>
        ///     List of Asset Attributes.
        /// </returns>
        public async Task<AssetAttribute[]> GetAssetAttributes (long assetId, ApiQueryParams apiQueryParams, string accessToken)
        {
            // The asset ID goes into the URL through GetUrl, so no separate ID is passed to
            // GetAsync. The query parameters are given to both calls.
            var url = this.GetUrl(ApiMethods.AssetAttributes, apiQueryParams, assetId);

            return await this.GetAsync<AssetAttribute[]>(accessToken, url, null, apiQueryParams).ConfigureAwait(false);
        }

        /// <summary>
        ///     Assigns an Asset Attribute
        /// </summary>
        /// 
        /// <param name="attribute">Details of the Attribute to be assigned.</param>
        /// <param name="accessToken">The access token used for the request.</param>
        /// 
        /// <returns>The Asset attribute</returns>
        public async Task<AssetAttribute> AssignAssetAttribute (AssetAttribute attribute, string accessToken)
        {
            // Checked before attribute.AssetId is read below; otherwise a null attribute would
            // fail with a NullReferenceException rather than an ArgumentNullException.
            if (attribute == null)
                throw new ArgumentNullException("attribute");

            // The target asset comes from the attribute's own AssetId, not from a separate
            // argument. That value must be set before calling.
            string url = this.GetUrl(ApiMethods.AssetAttribute, (ApiQueryParams)null, attribute.AssetId);

            return await this.PostAsync<AssetAttribute>(accessToken, url, attribute).ConfigureAwait(false);
        }

        /// <summary>
        ///     Updates an Asset Attribute.
        ///     <para/>
        ///     This also allows you to &quot;change&quot; the Asset and/or Attribute Definition associated with the current Attribute.
        /// </summary>
        /// 
        /// <param name="attribute">The attribute to update.</param>
        /// <param name="accessToken">The access token used for the request.</param>
        /// 
        /// <returns>The updated Asset attribute</returns>
        public async Task<AssetAttribute> UpdateAssetAttribute (AssetAttribute attribute, string accessToken)
        {
            if (attribute == null)
                throw new ArgumentNullException("attribute");
            
            // The URL takes the asset ID first and then the definition ID. Both come from the
            // object being sent, so the values in the object decide which attribute is addressed.
            // No query parameters are used.
            string url   = this.AddUrlId(this.GetUrl(ApiMethods.AssetAttribute, (ApiQueryParams)null, attribute.AssetId), attribute.DefinitionId);

            return await this.PutAsync<AssetAttribute>(accessToken, url, attribute).ConfigureAwait(false);
        }

        /// <summary>
        ///     Permanently removes an Asset attribute
        /// </summary>
        /// 
        /// <param name="assetId">The ID of the Asset to remove the attribute from.</param>
        /// <param name="attributeDefinitionId">The ID of the Attribute Definition specified when assigning the attribute (<see cref="AssignAssetAttribute" />).</param>
        /// <param name="accessToken">The access token used for the request.</param>
        public async Task DeleteAssetAttribute (long assetId, long attributeDefinitionId, string accessToken)
        {
            // The segment order matches UpdateAssetAttribute: asset ID, then definition ID. The
            // definition ID is the one used when the attribute was assigned.
            string url = this.AddUrlId(this.GetUrl(ApiMethods.AssetAttribute, (ApiQueryParams)null, assetId), attributeDefinitionId);

            // The ApiStatusResult body is not returned to the caller. The task completes once the
            // request does.
            await this.DeleteAsync<ApiStatusResult>(accessToken, url, null).ConfigureAwait(false);
        }

        #endregion

        #region Division - attributes

        /// <summary>
        ///     Gets Division Attributes
        /// </summary>
        /// 
        /// <param name="apiQueryParams">
        ///     Additional query parameters.
        ///     <para/>
        ///     May be NULL.
        /// </param>
        /// <param name="accessToken">The access token used for the request.</param>
        /// 
        /// <returns>
        ///     List of Division Attributes.
        /// </returns>
        public async Task<DivisionAttribute[]> GetDivisionAttributes (ApiQueryParams apiQueryParams, string accessToken)
        {
            // This uses DivisionsAttributes (plural), which has no division ID, so null is passed.
            // The per-division overload below uses DivisionAttributes; the two keys differ by one
            // letter and must not be swapped.
            var url = this.GetUrl(ApiMethods.DivisionsAttributes, apiQueryParams, null);

            return await this.GetAsync<DivisionAttribute[]>(accessToken, url, null, apiQueryParams).ConfigureAwait(false);
        }

        /// <summary>
        ///     Gets the attributes assigned to the Division
        /// </summary>
        /// 
        /// <param name="divisionId">ID of the Division</param>
        /// <param name="apiQueryParams">
        ///     Additional query parameters.
        ///     <para/>
        ///     May be NULL.
        /// </param>
        /// <param name="accessToken">The access token used for the request.</param>
        /// 
        /// <returns>
        ///     List of Division Attributes.
        /// </returns>
        public async Task<DivisionAttribute[]> GetDivisionAttributes (long divisionId, ApiQueryParams apiQueryParams, string accessToken)
        {
            // This is scoped to one division; the division ID is placed in the URL by GetUrl.
            var url = this.GetUrl(ApiMethods.DivisionAttributes, apiQueryParams, divisionId);

            return await this.GetAsync<DivisionAttribute[]>(accessToken, url, null, apiQueryParams).ConfigureAwait(false);
        }

        /// <summary>
        ///     Assigns a Division Attribute
        /// </summary>
        /// 
        /// <param name="attribute">Details of the Attribute to be assigned.</param>
        /// <param name="accessToken">The access token used for the request.</param>
        /// 
        /// <returns>The Division attribute</returns>
        public async Task<DivisionAttribute> AssignDivisionAttribute (DivisionAttribute attribute, string accessToken)
        {
            if (attribute == null)
                throw new ArgumentNullException("attribute");

            // The division is taken from the attribute's own DivisionId. It is read only after the
            // null check above.
            string url = this.GetUrl(ApiMethods.DivisionAttribute, (ApiQueryParams)null, attribute.DivisionId);

            return await this.PostAsync<DivisionAttribute>(accessToken, url, attribute).ConfigureAwait(false);
        }

        /// <summary>
        ///     Updates an Division Attribute.
        ///     <para/>
        ///     This also allows you to &quot;change&quot; the Division and/or Attribute Definition associated with the current Attribute.
        /// </summary>
        /// 
        /// <param name="attribute">The attribute to update.</param>
        /// <param name="accessToken">The access token used for the request.</param>
        /// 
        /// <returns>The updated Division attribute</returns>
        public async Task<DivisionAttribute> UpdateDivisionAttribute (DivisionAttribute attribute, string accessToken)
        {
            if (attribute == null)
                throw new ArgumentNullException("attribute");
            
            // The URL takes the division ID first and then the definition ID, both read from the
            // object sent in the body.
            string url   = this.AddUrlId(this.GetUrl(ApiMethods.DivisionAttribute, (ApiQueryParams)null, attribute.DivisionId), attribute.DefinitionId);

            return await this.PutAsync<DivisionAttribute>(accessToken, url, attribute).ConfigureAwait(false);
        }

        /// <summary>
        ///     Permanently removes an Division attribute
        /// </summary>
        /// 
        /// <param name="divisionId">The ID of the Division to remove the attribute from.</param>
        /// <param name="attributeDefinitionId">The ID of the Attribute Definition specified when assigning the attribute (<see cref="AssignDivisionAttribute" />).</param>
        /// <param name="accessToken">The access token used for the request.</param>
        public async Task DeleteDivisionAttribute (long divisionId, long attributeDefinitionId, string accessToken)
        {
            // The segment order is the same as for update: division ID, then definition ID.
            string url = this.AddUrlId(this.GetUrl(ApiMethods.DivisionAttribute, (ApiQueryParams)null, divisionId), attributeDefinitionId);

            await this.DeleteAsync<ApiStatusResult>(accessToken, url, null).ConfigureAwait(false);
        }

        #endregion
    }
}
