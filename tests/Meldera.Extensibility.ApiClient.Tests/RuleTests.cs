/*
 * Checks the client's argument rules and error paths against the local test server at Address.
 * Most tests sign in through SignInAsync for a client and a token, call API methods, and assert on
 * the result or on the exception raised. Some tests build their own clients instead: one with a
 * blank identifier or secret, or one pointed at a server from StartEmptyAnswers that answers with
 * fixed status codes and no body. The token tests share a MemoryTokensStorage with the client and
 * edit its stored token directly to force renewal or refresh.
 */
using System.Net;
using Meldera.Extensibility.ApiClient.Entities;
using Meldera.Extensibility.ApiClient.Exceptions;
using Xunit;
using static Meldera.Extensibility.ApiClient.Tests.StandIn;

namespace Meldera.Extensibility.ApiClient.Tests
{
    /// <summary>
    /// The rules and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void ClientRequiresIdentifierAndSecret()
        {
            var servers = new MelderaApiServerDescription(Address, Address);
            // Both a whitespace-only identifier and an empty secret are refused with
            // ArgumentException before any request is made.
            Assert.Throws<ArgumentException>(() => new MelderaApiClient(MelderaClientType.PrivateClient, " ", ClientSecret, servers));
            Assert.Throws<ArgumentException>(() => new MelderaApiClient(MelderaClientType.PrivateClient, ClientId, "", servers));
        }

        [Fact]
        public async Task HttpIsRefusedUnlessSslRequirementsAreRelaxed()
        {
            var (client, token) = await SignInAsync();
            // SignInAsync returns a client with RelaxSslRequirements set to true because Address
            // is plain http. Turning it off makes the same call fail with a message naming HTTPS.
            client.RelaxSslRequirements = false;
            var refused = await Assert.ThrowsAsync<MelderaApiException>(() => client.GetAssetsAsync(null, token));
            Assert.Contains("HTTPS", refused.Message);
        }

        [Fact]
        public async Task QueryParamsReachTheServerAsQueryStringAndHeaders()
        {
            var (client, token) = await SignInAsync();
            // Drawing the division from 1,000,000 upward and using a fresh GUID as the name keeps
            // these assets apart from those other tests store on the shared server.
            var divisionId = Random.Shared.NextInt64(1_000_000, long.MaxValue);
            var name = Guid.NewGuid().ToString("N");
            // Three assets are created: two in divisionId and one in divisionId + 1. The name
            // filter therefore finds 3, adding the division finds 2, and MaxQuerySize 1 caps the
            // result at 1.
            foreach (var assetDivision in new[] { divisionId, divisionId, divisionId + 1 })
                await client.CreateAssetAsync(new Asset { DivisionId = assetDivision, Name = name }, token);

            var byName = new Dictionary<string, string> { ["name"] = name };
            Assert.Equal(3, (await client.GetAssetsAsync(new ApiQueryParams { CustomParams = byName }, token)).Length);
            // Here the token comes before the query parameters, so the test covers both argument
            // orders.
            Assert.Equal(2, (await client.GetAssetsAsync(token, new ApiQueryParams(divisionId) { CustomParams = byName })).Length);
            Assert.Single(await client.GetAssetsAsync(new ApiQueryParams(divisionId) { CustomParams = byName, MaxQuerySize = 1 }, token));

            var sent = new List<Uri>();
            // The handler is attached only after the earlier calls, so sent holds just the next
            // request, and Assert.Single checks that exactly one was made.
            client.RequestCompleted += (sender, e) => sent.Add(e.Request.RequestUri);
            await client.GetAssetsAsync(new ApiQueryParams { OrderBy = "Name desc", SelectList = "Id,Name", WhereClause = "Name = 'a'" }, token);
            var query = System.Web.HttpUtility.ParseQueryString(Assert.Single(sent).Query);
            // After URL decoding, the keys orderby, selectlist and whereclause must carry the
            // values unchanged.
            Assert.Equal(new[] { "Name desc", "Id,Name", "Name = 'a'" }, new[] { query["orderby"], query["selectlist"], query["whereclause"] });
        }

        [Fact]
        public async Task CallsCompleteWhileTheCallerBlocksItsThread()
        {
            var (client, token) = await SignInAsync();
            // CompletesWhileTheCallerBlocks drops every continuation posted to its context. A call
            // that resumed on the captured context would not finish within 10 seconds, and the
            // helper would return false.
            Assert.True(CompletesWhileTheCallerBlocks(() => client.CreateAssetAsync(new Asset { Name = "blocked" }, token)));
            Assert.True(CompletesWhileTheCallerBlocks(() => client.GetAssetsAsync(token, null)));
            Assert.True(CompletesWhileTheCallerBlocks(() => client.GetAllDriverAttributesAsync(null, token)));
            Assert.True(CompletesWhileTheCallerBlocks(() => client.GetGeofenceAttributeAsync(token, 1, 1)));
            Assert.True(CompletesWhileTheCallerBlocks(() => client.AddDriverLogAsync(new DriverLog { DriverStatus = "OnDuty" }, token)));
            Assert.True(CompletesWhileTheCallerBlocks(() => client.GetPrivileges(token)));
            Assert.True(CompletesWhileTheCallerBlocks(() => client.GetDriversAsync(null, token)));

            // The storage starts empty, so the automatic call has to fetch a token while the
            // caller's context is blocked.
            client.EnableAutomaticTokensManagement(new MemoryTokensStorage());
            Assert.True(CompletesWhileTheCallerBlocks(() => client.GetAutomaticAccessTokenAsync()));
        }

        [Fact]
        public async Task NotFoundIsReadAsNullOrAnEmptyArray()
        {
            var (client, token) = await SignInAsync();
            // long.MaxValue serves as an id that no stored entity has. Reads of a single entity
            // give null, and the raw GetAsync array read gives an empty array.
            Assert.Null(await client.GetAlert(long.MaxValue, token));
            Assert.Null(await client.GetAssetAsync(long.MaxValue, null, token));
            Assert.Null(await client.GetBlobAsync(long.MaxValue, null, token));
            Assert.Empty(await client.GetAsync<Asset[]>(token, Address + "api/Assets", long.MaxValue));
        }

        [Fact]
        public async Task ServerErrorsAreRaisedWithTheServersAnswer()
        {
            var (client, token) = await SignInAsync();
            // The server's error body is parsed into ApiStatus, so the caller sees AssetNotFound
            // rather than only a status code.
            var error = await Assert.ThrowsAsync<MelderaApiParseException>(() => client.PostStatusAsync(token, new Status { AssetId = long.MaxValue }));
            Assert.Equal(ApiErrorCodes.AssetNotFound, error.ApiStatus.ErrorCodeEnum);

            // An unknown token yields Unauthorized, and the server's raw body is kept in
            // ResponseData.
            var unauthorized = await Assert.ThrowsAsync<ApiResponseException>(() => client.GetAssetsAsync(null, "unknown-token"));
            Assert.Equal(HttpStatusCode.Unauthorized, unauthorized.Response.StatusCode);
            Assert.Contains("Authorization has been denied", unauthorized.Response.ResponseData);

            // This server answers the first request with 500 and the second with 404, then closes.
            // Order matters: the first call throws, and the second reads a bodiless 404 as an
            // empty array.
            var servers = new MelderaApiServerDescription(StartEmptyAnswers(500, 404), Address);
            var emptyAnswers = new MelderaApiClient(MelderaClientType.PrivateClient, ClientId, ClientSecret, servers) { RelaxSslRequirements = true };
            var failed = await Assert.ThrowsAsync<ApiResponseException>(() => emptyAnswers.GetAssetsAsync(token, null));
            Assert.Equal(HttpStatusCode.InternalServerError, failed.Response.StatusCode);
            Assert.Empty(await emptyAnswers.GetAssetsAsync(token, null));
        }

        [Fact]
        public async Task CallsMissingWhatTheyNeedAreRefused()
        {
            var (client, token) = await SignInAsync();
            // Each of these calls lacks something it needs, and each is refused with the exception
            // type asserted for it.
            await Assert.ThrowsAsync<ArgumentNullException>(() => client.GetIftaReportsAsync(null, token));
            await Assert.ThrowsAsync<ArgumentException>(() => client.GetIftaReportAsync(new ApiQueryParams { StartDateTime = DateTime.UtcNow }, token));
            await Assert.ThrowsAsync<InvalidOperationException>(() => client.GetTerminalsAsync(new ApiQueryParams { TerminalSerialNo = "1" }, token));
            await Assert.ThrowsAsync<MelderaApiException>(() => client.ImportGeofenceAttributesAsync(token));
        }

        [Fact]
        public async Task AutomaticTokensAreReusedRenewedAndRequired()
        {
            // The call without a token throws if EnableAutomaticTokensManagement was never called.
            await Assert.ThrowsAsync<MelderaApiException>(() => NewClient().GetAssetsAsync());

            var client = NewClient();
            var storage = new MemoryTokensStorage();
            client.EnableAutomaticTokensManagement(storage, 60);
            var first = await client.GetAutomaticAccessTokenAsync();
            // A second call returns the stored token instead of fetching a new one.
            Assert.Equal(first, await client.GetAutomaticAccessTokenAsync());

            // This backdates the retrieval so that 30 seconds of ExpiresIn remain; with ExpiresIn
            // at 3600, retrieval lands 3570 seconds ago. With 60 passed when enabling, the next
            // call renews and saves the new token.
            storage.Token.AccessTokenRetrieveDateUtc = DateTime.UtcNow.AddSeconds(30.0 - storage.Token.ExpiresIn);
            var renewed = await client.GetAutomaticAccessTokenAsync();
            Assert.NotEqual(first, renewed);
            Assert.Equal(renewed, storage.Token.AccessToken);
        }

        [Fact]
        public async Task RefusedRefreshCallsTheAccessRevokedDelegate()
        {
            var external = NewClient(MelderaClientType.External);
            // The external client is authorized through its authorization address and then
            // revoked, so any later refresh is refused.
            var storage = new MemoryTokensStorage { Token = await AuthorizeAsync(external) };
            await external.RevokeAuthorizationAsync(storage.Token.AccessToken);

            var revoked = false;
            external.EnableAutomaticTokensManagement(storage, 30, () => revoked = true);
            // Backdating by two hours makes the next call try to renew. The refusal calls the
            // delegate, which sets revoked, and then throws MelderaApiAccessRevokedException.
            storage.Token.AccessTokenRetrieveDateUtc = DateTime.UtcNow.AddHours(-2);
            await Assert.ThrowsAsync<MelderaApiAccessRevokedException>(() => external.GetAssetsAsync());
            Assert.True(revoked);
        }
    }
}
