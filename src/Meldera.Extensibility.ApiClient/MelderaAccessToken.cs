using System;
using System.Globalization;
using System.Linq;

namespace Meldera.Extensibility.ApiClient
{
    /// <summary>
    /// An access token of the OAuth2 server, with its refresh token and lifetime.
    /// </summary>
    public class MelderaAccessToken
    {
        /// <summary>
        /// Shared by GetApiRootDivisionId and GetScopeForDivision so that the two stay in step.
        /// </summary>
        private const string DivisionScopePrefix = "division:";

        /// <summary>
        /// Creates a token from the OAuth2 server's answer.
        /// </summary>
        public MelderaAccessToken(string accessToken, string refreshToken, uint expiresIn,
            DateTime accessTokenRetrieveDateUtc, string callbackUrl, string scope)
        {
            AccessToken = accessToken;
            RefreshToken = refreshToken;
            ExpiresIn = expiresIn;
            // This value alone is settable. Expiry is this time plus ExpiresIn seconds, e.g. 3600
            // means one hour later.
            AccessTokenRetrieveDateUtc = accessTokenRetrieveDateUtc;
            CallbackUrl = callbackUrl;
            Scope = scope;
        }

        /// <summary>
        /// The bearer token sent with every API request.
        /// </summary>
        public string AccessToken { get; }

        /// <summary>
        /// The token that renews the access token (external applications only).
        /// </summary>
        public string RefreshToken { get; }

        /// <summary>
        /// The lifetime of the access token, in seconds from its retrieval.
        /// </summary>
        public uint ExpiresIn { get; }

        /// <summary>
        /// When the access token was retrieved, in UTC.
        /// </summary>
        public DateTime AccessTokenRetrieveDateUtc { get; set; }

        /// <summary>
        /// The redirect address the token was authorized for, if any.
        /// </summary>
        public string CallbackUrl { get; }

        /// <summary>
        /// The scopes the token was granted, separated by spaces.
        /// </summary>
        public string Scope { get; }

        /// <summary>
        /// The division the token was granted for (web plugins), or null.
        /// </summary>
        public long? GetApiRootDivisionId()
        {
            // A null Scope reads as empty. The first scope with the prefix wins, and the prefix is
            // compared case-sensitively.
            var divisionScope = (Scope ?? string.Empty).Split(' ')
                .FirstOrDefault(s => s.StartsWith(DivisionScopePrefix, StringComparison.Ordinal));

            // long.Parse throws, rather than returning null, when the suffix is not a number, e.g.
            // "division:" or "division:abc". "division:42" gives 42.
            return divisionScope == null
                ? (long?)null
                : long.Parse(divisionScope.Substring(DivisionScopePrefix.Length), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The scope that asks the OAuth2 server for a token of a division.
        /// </summary>
        public static string GetScopeForDivision(long divisionId)
        {
            // Written with invariant digits: 42 gives "division:42", which GetApiRootDivisionId
            // reads back as 42.
            return DivisionScopePrefix + divisionId.ToString(CultureInfo.InvariantCulture);
        }
    }
}
