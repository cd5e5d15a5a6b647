/*
 * Exercises the API client end to end against a live server over HTTP: each fact signs in through
 * the statically imported helpers, drives one area of the client, writes records and reads them
 * back. Most areas offer overloads that take the token as the first or the last argument, and the
 * facts call both orders so each overload is hit. Facts share no fields: each builds its own
 * client and token and creates its own records. Listings are checked with Contains on ids it
 * created, so records left by other facts do not matter. Within a fact, order matters wherever a
 * read expects an earlier write.
 */
using Meldera.Extensibility.ApiClient.Entities;
using Xunit;
using static Meldera.Extensibility.ApiClient.Tests.StandIn;

namespace Meldera.Extensibility.ApiClient.Tests
{
    /// <summary>
    /// One test a job of the library, each through every public method of its job, against the stand-in server.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Covers the token calls directly, without automatic management. Each client type gets its
        /// token through a different overload, and the external flow runs authorize, refresh,
        /// revoke.
        /// </summary>
        [Fact]
        public async Task Tokens()
        {
            // The no-argument call on a default client must yield a non-empty access token;
            // nothing else about it is checked.
            var privateToken = await NewClient().GetAccessTokenAsync();
            // The plugin overload takes a division id, and 7 has to come back from
            // GetApiRootDivisionId, so the id passed in must be recoverable from the token that is
            // returned.
            var pluginToken = await NewClient(MelderaClientType.WebPlugin).GetAccessTokenAsync(7);
            Assert.False(string.IsNullOrEmpty(privateToken.AccessToken));
            Assert.Equal(7, pluginToken.GetApiRootDivisionId());

            var external = NewClient(MelderaClientType.External);
            // AuthorizeAsync from the imported helpers yields the external client's first token;
            // its refresh token feeds the next call.
            var externalToken = await AuthorizeAsync(external);
            // Refreshing must issue a different access token; equal strings would mean the old one
            // was handed back.
            var refreshed = await external.GetAccessTokenAsync(externalToken.RefreshToken);
            Assert.NotEqual(externalToken.AccessToken, refreshed.AccessToken);

            // Revocation uses the refreshed access token, yet the next line expects its refresh
            // token to fail too, so revoking one half of the pair must invalidate both.
            await external.RevokeAuthorizationAsync(refreshed.AccessToken);
            // The failure must surface as the library's API exception, not as a null token.
            await Assert.ThrowsAsync<Exceptions.MelderaApiException>(() => external.GetAccessTokenAsync(refreshed.RefreshToken));
        }

        /// <summary>
        /// Here the client fetches and stores tokens itself, which is why the calls between enable
        /// and disable pass no token.
        /// </summary>
        [Fact]
        public async Task AutomaticTokens()
        {
            var client = NewClient();
            // MemoryTokensStorage receives whatever the client saves; the assertion at 66 reads
            // its Token back.
            var storage = new MemoryTokensStorage();
            client.EnableAutomaticTokensManagement(storage);
            Assert.True(client.IsAutomaticTokensManagementEnabled);

            // No token argument is passed, so this request succeeds only because automatic
            // management is on.
            var asset = await client.CreateAssetAsync(new Asset { Name = "automatic" });
            Assert.Equal(asset.Id, (await client.GetAssetAsync(asset.Id)).Id);
            // The token the client reports must equal the one in storage, so the client hands out
            // what it saved.
            Assert.Equal(storage.Token.AccessToken, await client.GetAutomaticAccessTokenAsync());

            // Disabling is checked only through the flag; no request is made afterwards.
            client.DisableAutomaticTokensManagement();
            Assert.False(client.IsAutomaticTokensManagementEnabled);
        }

        /// <summary>
        /// Each write uses a different name, so each read proves which overload did the write.
        /// </summary>
        [Fact]
        public async Task Assets()
        {
            var (client, token) = await SignInAsync();
            var saved = await client.SaveNewAssetAsync(token, new Asset { Name = "saved" });
            var created = await client.CreateAssetAsync(new Asset { Name = "created" }, token);
            Assert.Equal("saved", (await client.GetAssetByIdAsync(token, saved.Id, null)).Name);
            Assert.Equal("created", (await client.GetAssetAsync(created.Id, null, token)).Name);
            // Listings are checked by id membership because other facts add assets to the same
            // server.
            Assert.Contains((await client.GetAssetsAsync(token, null)), a => a.Id == saved.Id);
            Assert.Contains((await client.GetAssetsAsync(null, token)), a => a.Id == created.Id);
            Assert.Contains((await client.GetAllAssetsAsync(token, null)), a => a.Id == created.Id);

            // An update sends the whole mutated local object. PutAssetAsync returns the stored
            // asset, so its name must already read "put".
            saved.Name = "put";
            Assert.Equal("put", (await client.PutAssetAsync(token, saved)).Name);
            created.Name = "updated";
            // The result of UpdateAssetAsync is not checked; the read on the next line proves the
            // write.
            await client.UpdateAssetAsync(created, token);
            Assert.Equal("updated", (await client.GetAssetAsync(created.Id, null, token)).Name);

            // The four meter calls are checked only for completing: odometer in meters and
            // hourmeter in hours, each once per argument order.
            await client.PutAssetLastKnownOdometerAsync(token, saved.Id, new VirtualOdometerData { OdometerMeters = 1000 });
            await client.PutAssetLastKnownHourmeterAsync(token, saved.Id, new VirtualHourmeterData { Hours = 10 });
            await client.UpdateAssetOdometerAsync(saved.Id, new VirtualOdometerData { OdometerMeters = 2000 }, token);
            await client.UpdateAssetHourmeterAsync(saved.Id, new VirtualHourmeterData { Hours = 20 }, token);
        }

        /// <summary>
        /// Two statuses on one fresh asset fix both the order of a listing and which status counts
        /// as latest.
        /// </summary>
        [Fact]
        public async Task Statuses()
        {
            var (client, token) = await SignInAsync();
            var asset = await client.CreateAssetAsync(new Asset { Name = "status" }, token);
            await client.PostStatusAsync(token, new Status { AssetId = asset.Id, Speed = 10 });
            await client.CreateStatusAsync(new Status { AssetId = asset.Id, Speed = 20 }, token);

            // The listing must come back in posting order, speed 10 then 20, and the index use
            // below relies on that.
            var statuses = await client.GetStatusesAsync(asset.Id, null, token);
            // The expected array holds nullable doubles so it compares item by item with the
            // selected Speed values.
            Assert.Equal(new double?[] { 10, 20 }, statuses.Select(s => s.Speed));
            Assert.Equal(10, (await client.GetStatusAsync(token, statuses[0].Id, null)).Speed);
            Assert.Equal(20, (await client.GetStatusAsync(statuses[1].Id, null, token)).Speed);

            // The unfiltered latest lists span every asset on the server, so only membership of
            // the second status is checked.
            Assert.Contains(await client.GetStatusesLatestAsync(token, null), s => s.Id == statuses[1].Id);
            Assert.Contains(await client.GetStatusesLatestAsync(null, token), s => s.Id == statuses[1].Id);
            // Filtered to this asset, exactly one latest status must remain, and it must be the
            // later post (speed 20).
            Assert.Equal(statuses[1].Id, (await client.GetStatusesLatestAsync(token, asset.Id, null)).Single().Id);
            Assert.Equal(statuses[1].Id, (await client.GetStatusLatestAsync(asset.Id, null, token)).Id);
            // GetAssetStatusAsync must agree with the latest-status calls: the asset's current
            // status is its newest post.
            Assert.Equal(statuses[1].Id, (await client.GetAssetStatusAsync(token, asset.Id, null)).Id);
        }

        /// <summary>
        /// Divisions are put in place by SeedAsync under the route name passed in. The fact then
        /// reads the record back through each getter pair, the plain one and the Async one.
        /// </summary>
        [Fact]
        public async Task Divisions()
        {
            var (client, token) = await SignInAsync();
            // SeedAsync returns the record with the Id assigned to it; every later lookup uses
            // that Id.
            var division = await SeedAsync(client, token, "divisions", new Division { Name = "North" });
            Assert.Contains(await client.GetDivisions(token), d => d.Id == division.Id);
            Assert.Contains(await client.GetDivisionsAsync(null, token), d => d.Id == division.Id);
            Assert.Equal("North", (await client.GetDivision(division.Id, token)).Name);
            Assert.Equal("North", (await client.GetDivisionAsync(division.Id, null, token)).Name);
            // GetActiveDivisionAsync must find the freshly seeded division, so a new division
            // counts as active.
            Assert.Equal("North", (await client.GetActiveDivisionAsync(token, division.Id, null)).Name);
        }

        /// <summary>
        /// Follows the division pattern: one seeded record, which every alert getter must list or
        /// return by id.
        /// </summary>
        [Fact]
        public async Task Alerts()
        {
            var (client, token) = await SignInAsync();
            var alert = await SeedAsync(client, token, "alerts", new Alert { Name = "Speeding" });
            Assert.Contains(await client.GetAlerts(token), a => a.Id == alert.Id);
            Assert.Contains(await client.GetAlertsAsync(null, token), a => a.Id == alert.Id);
            Assert.Equal("Speeding", (await client.GetAlert(alert.Id, token)).Name);
            Assert.Equal("Speeding", (await client.GetAlertAsync(alert.Id, null, token)).Name);
        }

        /// <summary>
        /// Groups are created through the client here, once through each create method. Each
        /// listing is checked against the group made by the other method.
        /// </summary>
        [Fact]
        public async Task AssetGroups()
        {
            var (client, token) = await SignInAsync();
            var first = await client.CreateAssetGroup(new AssetGroup { Name = "Trucks" }, token);
            var second = await client.CreateAssetGroupAsync(new AssetGroup { Name = "Vans" }, token);
            Assert.Contains(await client.GetAssetGroups(token), g => g.Id == second.Id);
            Assert.Contains(await client.GetAssetGroupsAsync(null, token), g => g.Id == first.Id);
            Assert.Equal("Vans", (await client.GetAssetGroup(second.Id, token)).Name);
            Assert.Equal("Trucks", (await client.GetAssetGroupAsync(first.Id, null, token)).Name);
        }

        /// <summary>
        /// The group is seeded under its route name, then read through both getter styles.
        /// </summary>
        [Fact]
        public async Task DriverGroups()
        {
            var (client, token) = await SignInAsync();
            var group = await SeedAsync(client, token, "drivergroups", new DriverGroup { Name = "Day shift" });
            Assert.Contains(await client.GetDriverGroups(token), g => g.Id == group.Id);
            Assert.Contains(await client.GetDriverGroupsAsync(null, token), g => g.Id == group.Id);
            Assert.Equal("Day shift", (await client.GetDriverGroup(group.Id, token)).Name);
            Assert.Equal("Day shift", (await client.GetDriverGroupAsync(group.Id, null, token)).Name);
        }

        /// <summary>
        /// Only Async getters are called here; the first name proves the right record came back.
        /// </summary>
        [Fact]
        public async Task Drivers()
        {
            var (client, token) = await SignInAsync();
            var driver = await SeedAsync(client, token, "drivers", new Driver { FirstName = "Ann" });
            Assert.Contains(await client.GetDriversAsync(null, token), d => d.Id == driver.Id);
            Assert.Equal("Ann", (await client.GetDriverAsync(driver.Id, null, token)).FirstName);
        }

        /// <summary>
        /// Logs are filtered by a fresh asset, so the listing holds only this fact's entries and
        /// their order can be asserted.
        /// </summary>
        [Fact]
        public async Task DriverLogs()
        {
            var (client, token) = await SignInAsync();
            var assetId = (await client.CreateAssetAsync(new Asset(), token)).Id;
            // An ApiQueryParams with only AssetId set scopes every filtered query below to the new
            // asset.
            var byAsset = new ApiQueryParams { AssetId = assetId };
            await client.AddDriverLogAsync(new DriverLog { AssetID = assetId, DriverStatus = "OnDuty" }, token);
            await client.CreateDriverLogAsync(new DriverLog { AssetID = assetId, DriverStatus = "Driving" }, token);

            var logs = await client.GetDriverLogsAsync(byAsset, token);
            // Listing order follows posting order: OnDuty, then Driving.
            Assert.Equal(new[] { "OnDuty", "Driving" }, logs.Select(l => l.DriverStatus));
            Assert.Equal("OnDuty", (await client.GetDriverLogAsync(logs[0].Id, null, token)).DriverStatus);
            // GetDriverLog with the same filter must return the same ids, in the same order, as
            // GetDriverLogsAsync.
            Assert.Equal(logs.Select(l => l.Id), (await client.GetDriverLog(token, byAsset)).Select(l => l.Id));

            // The latest log for the asset is the second post, Driving, and both latest overloads
            // must agree on it.
            Assert.Equal("Driving", (await client.GetDriverLogLatestAsync(assetId, null, token)).DriverStatus);
            Assert.Equal("Driving", (await client.GetCurrentDriverLog(assetId, token, null)).DriverStatus);
            // Unfiltered latest lists cover every asset, so only membership of this asset's newest
            // log is checked.
            Assert.Contains(await client.GetDriverLogsLatestAsync(null, token), l => l.Id == logs[1].Id);
            // With every range argument null and no filter, the result must still include this
            // asset's newest log.
            Assert.Contains(await client.GetDriversLog(null, null, null, token, null), l => l.Id == logs[1].Id);

            // A fixed UTC instant gives the window below exact edges, whenever the test runs.
            var at = new DateTime(2026, 1, 1, 8, 0, 0, DateTimeKind.Utc);
            // Three logs for the same asset: driver 1 at hour 0, driver 2 at hour 0, and driver 1
            // at hour 5.
            foreach (var (driverId, hours) in new[] { (1L, 0), (2L, 0), (1L, 5) })
                await client.AddDriverLogAsync(new DriverLog { AssetID = assetId, DriverID = driverId, Timestamp = at.AddHours(hours) }, token);
            // The window runs from one hour before to one hour after the base time, and only
            // driver 1 is asked for. Driver 2 fails the driver filter and the hour-5 log falls
            // outside the window. The two earlier logs set neither DriverID nor Timestamp and must
            // not match either, so exactly one log remains.
            var log = Assert.Single(await client.GetDriversLog(at.AddHours(-1), at.AddHours(1), new[] { 1L }, token, byAsset));
            // The single remaining log must be driver 1 at the base time itself.
            Assert.Equal((1L, at), (log.DriverID, log.Timestamp));
        }

        /// <summary>
        /// One seeded geofence, then three listing calls and three single-record calls across both
        /// argument orders.
        /// </summary>
        [Fact]
        public async Task Geofences()
        {
            var (client, token) = await SignInAsync();
            var geofence = await SeedAsync(client, token, "geofences", new Geofence { Name = "Depot" });
            Assert.Contains(await client.GetGeofences(token), g => g.Id == geofence.Id);
            Assert.Contains(await client.GetGeofencesAsync(token, null), g => g.Id == geofence.Id);
            Assert.Contains(await client.GetGeofencesAsync(null, token), g => g.Id == geofence.Id);
            Assert.Equal("Depot", (await client.GetGeofence(geofence.Id, token)).Name);
            Assert.Equal("Depot", (await client.GetGeofenceAsync(token, geofence.Id, null)).Name);
            Assert.Equal("Depot", (await client.GetGeofenceAsync(geofence.Id, null, token)).Name);
        }

        /// <summary>
        /// Incoming and outgoing messages are kept apart. Each side is posted twice through
        /// different methods, then read back in posting order.
        /// </summary>
        [Fact]
        public async Task Messages()
        {
            var (client, token) = await SignInAsync();
            var assetId = (await client.CreateAssetAsync(new Asset(), token)).Id;
            var byAsset = new ApiQueryParams { AssetId = assetId };

            await client.CreateIncomingMessageAsync(new IncomingMessage { AssetId = assetId, Message = "in" }, token);
            // RespondToIncomingMessageAsync posts into the same incoming list, so the reply
            // appears as the second incoming message.
            await client.RespondToIncomingMessageAsync(token, new IncomingMessage { AssetId = assetId, Message = "reply" });
            // Filtered by the new asset, so the listing holds only the two messages posted here.
            var incoming = await client.GetIncomingMessagesAsync(byAsset, token);
            Assert.Equal(new[] { "in", "reply" }, incoming.Select(m => m.Message));
            // Both overload orders, given the same filter, must agree on the count.
            Assert.Equal(incoming.Length, (await client.GetIncomingMessagesAsync(token, byAsset)).Length);
            Assert.Equal("in", (await client.GetIncomingMessageAsync(incoming[0].Id, null, token)).Message);
            Assert.Equal("reply", (await client.GetIncomingMessageAsync(token, incoming[1].Id, null)).Message);

            await client.CreateOutgoingMessageAsync(new OutgoingMessage { AssetId = assetId, Message = "out" }, token);
            // Upload and create both add to the outgoing list; the listing below expects "out"
            // before "upload".
            await client.UploadOutgoingMessageAsync(token, new OutgoingMessage { AssetId = assetId, Message = "upload" });
            var outgoing = await client.GetOutgoingMessagesAsync(byAsset, token);
            Assert.Equal(new[] { "out", "upload" }, outgoing.Select(m => m.Message));
            Assert.Equal(outgoing.Length, (await client.GetOutgoingMessagesAsync(token, byAsset)).Length);
            Assert.Equal("out", (await client.GetOutgoingMessageAsync(outgoing[0].Id, null, token)).Message);
            Assert.Equal("upload", (await client.GetOutgoingMessageAsync(token, outgoing[1].Id, null)).Message);
        }

        /// <summary>
        /// Terminals can be fetched by id or by serial number, and both lookups must land on the
        /// same record.
        /// </summary>
        [Fact]
        public async Task Terminals()
        {
            var (client, token) = await SignInAsync();
            // A new GUID, formatted without hyphens, makes the serial unique per run, so the
            // lookups by serial at 244 and 245 can only match the terminal added here.
            var serialNo = Guid.NewGuid().ToString("N");
            var added = await client.AddTerminalAsync(token, new Terminal { SerialNumber = serialNo });
            // The "c-" prefix keeps the second terminal's serial distinct from the first while
            // staying unique.
            var created = await client.CreateTerminalAsync(new Terminal { SerialNumber = "c-" + serialNo }, token);
            Assert.Contains(await client.GetTerminalsAsync(null, token), t => t.Id == created.Id);
            Assert.Equal(serialNo, (await client.GetTerminalAsync(token, added.Id, null)).SerialNumber);
            Assert.Equal(created.SerialNumber, (await client.GetTerminalAsync(created.Id, null, token)).SerialNumber);
            // This overload takes the serial string instead of the id and must resolve to the
            // added terminal.
            Assert.Equal(added.Id, (await client.GetTerminalAsync(serialNo, null, token)).Id);
            // GetTerminalPrepareAsync also resolves by serial and must return the same terminal.
            Assert.Equal(added.Id, (await client.GetTerminalPrepareAsync(serialNo, null, token)).Id);

            added.Active = true;
            // UpdateTerminalAsync returns the stored terminal; the read after it proves the flag
            // persisted.
            Assert.True((await client.UpdateTerminalAsync(added, token)).Active);
            Assert.True((await client.GetTerminalAsync(added.Id, null, token)).Active);
        }

        /// <summary>
        /// The report is built from raw statuses: three posts an hour apart with rising odometer
        /// readings, two in ON and one in QC.
        /// </summary>
        [Fact]
        public async Task IftaReport()
        {
            var (client, token) = await SignInAsync();
            var assetId = (await client.CreateAssetAsync(new Asset(), token)).Id;
            var day = new DateTime(2026, 3, 2, 8, 0, 0, DateTimeKind.Utc);
            // Odometer readings of 100, 150 and 190 at hours 0, 1 and 2.
            foreach (var (hour, odometer, state, city) in new[] { (0, 100.0, "ON", "Ottawa"), (1, 150.0, "ON", "Kingston"), (2, 190.0, "QC", "Montreal") })
                await client.PostStatusAsync(token, new Status { AssetId = assetId, CreatedOn = day.AddHours(hour), Odometer = odometer, State = state, City = city });

            // The window runs from one hour before the first post to five hours after it, taking
            // in all three statuses.
            var dates = new ApiQueryParams { AssetId = assetId, StartDateTime = day.AddHours(-1), EndDateTime = day.AddHours(5) };
            // One row is expected for the single asset in the window.
            var row = (await client.GetIftaReportsAsync(dates, token)).Single();
            // Origin is the city of the earliest status and destination the city of the latest.
            // The total is the odometer span, 190 − 100 = 90.
            Assert.Equal(("Ottawa", "Montreal", 90.0), (row.Origin, row.Destination, row.Total));
            // Each gap between consecutive statuses is credited to the province of the status that
            // closes it: 150 − 100 = 50 to ON, and 190 − 150 = 40 to QC. Crediting the opening
            // status instead would give ON 90 and no QC entry.
            Assert.Equal(new[] { ("ON", 50.0), ("QC", 40.0) }, row.Provinces.Select(p => (p.Province, p.Total)));
            // GetIftaReportAsync must report the same total of 90.
            Assert.Equal(90.0, (await client.GetIftaReportAsync(dates, token)).Single().Total);
        }

        /// <summary>
        /// Subscribing twice with one push token, once through each subscribe method, must not
        /// fail; nothing about the subscription is read back.
        /// </summary>
        [Fact]
        public async Task Notifications()
        {
            var (client, token) = await SignInAsync();
            await client.PutNotificationsSubscription(new NotificationsSubscriptionInfo { SubscriberPushToken = "push" }, token);
            await client.NotificationsSubscribeAsync(new NotificationsSubscriptionInfo { SubscriberPushToken = "push" }, token);

            // Settings are written as true, then false, so each read passes only if the write just
            // before it took effect.
            await client.PutNotificationsSettings(new NotificationsSettings { Alerts = new NotificationsAlertsSettings { Enabled = true } }, token);
            Assert.True((await client.GetNotificationsSettings(token)).Alerts.Enabled);
            await client.UpdateNotificationsSettingsAsync(new NotificationsSettings { Alerts = new NotificationsAlertsSettings { Enabled = false } }, token);
            Assert.False((await client.GetNotificationsSettingsAsync(token)).Alerts.Enabled);
        }

        /// <summary>
        /// Only completion is checked: a check-in with a 600-second duration and a check-out, once
        /// per method pair, on a fresh asset.
        /// </summary>
        [Fact]
        public async Task LoneWorker()
        {
            var (client, token) = await SignInAsync();
            var assetId = (await client.CreateAssetAsync(new Asset(), token)).Id;
            await client.CheckIn(assetId, new CheckInData { DurationSeconds = 600 }, token);
            await client.CheckOut(assetId, new CheckOutData(), token);
            await client.LoneWorkerCheckInAsync(assetId, new CheckInData { DurationSeconds = 600 }, token);
            await client.LoneWorkerCheckOutAsync(assetId, new CheckOutData(), token);
        }

        /// <summary>
        /// Both getters must list a privilege named client_credentials for the signed-in token.
        /// </summary>
        [Fact]
        public async Task Privileges()
        {
            var (client, token) = await SignInAsync();
            Assert.Contains(await client.GetPrivileges(token), p => p.Name == "client_credentials");
            Assert.Contains(await client.GetPrivilegesAsync(token), p => p.Name == "client_credentials");
        }

        /// <summary>
        /// A division seeded with the America/Toronto zone drives every conversion below.
        /// </summary>
        [Fact]
        public async Task Dates()
        {
            var (client, token) = await SignInAsync();
            var divisionId = (await SeedAsync(client, token, "divisions", new Division { Timezone = "America/Toronto" })).Id;
            // In winter Toronto keeps standard time, five hours behind UTC, so 03:30 UTC is 22:30
            // on the previous local day.
            var utc = new DateTime(2026, 1, 15, 3, 30, 0, DateTimeKind.Utc);

            // The expected value has no Kind, and DateTime equality compares ticks only, so it
            // matches whatever Kind the result carries.
            Assert.Equal(new DateTime(2026, 1, 14, 22, 30, 0), (await client.ConvertUtcToLocalAsync(divisionId, utc, token)).DateTime);
            // Converting the local 22:30 back must land on the same UTC instant.
            Assert.Equal(utc, (await client.ConvertLocalToUtcAsync(divisionId, new DateTime(2026, 1, 14, 22, 30, 0), token)).DateTime.ToUniversalTime());
            // The three date calls must return the local calendar day of the instant at midnight,
            // which is the day before the UTC day, as traced above.
            Assert.Equal(new DateTime(2026, 1, 14), (await client.GetDate(divisionId, utc, token, null)).DateTime);
            Assert.Equal(new DateTime(2026, 1, 14), (await client.GetBusDateRangeAsync(token, divisionId, utc)).DateTime);
            Assert.Equal(new DateTime(2026, 1, 14), (await client.GetPeakDateRangeAsync(token, divisionId, utc)).DateTime);
        }

        /// <summary>
        /// Definitions are created, renamed and deleted through both argument orders. A get after a
        /// delete must return null, not throw.
        /// </summary>
        [Fact]
        public async Task AttributeDefinitions()
        {
            var (client, token) = await SignInAsync();
            var first = await client.CreateAttributeDefinitionAsync(token, new AttributeDefinition { AttributeName = "Color" });
            var second = await client.CreateAttributeDefinitionAsync(new AttributeDefinition { AttributeName = "Size" }, token);
            Assert.Contains(await client.GetAttributeDefinitionsAsync(token, null), d => d.Id == second.Id);
            Assert.Contains(await client.GetAttributeDefinitionsAsync(null, token), d => d.Id == first.Id);
            Assert.Equal("Color", (await client.GetAttributeDefinitionAsync(token, first.Id, null)).AttributeName);

            first.AttributeName = "Colour";
            second.AttributeName = "Length";
            // Updates send the whole mutated object. Their results are not checked; the gets that
            // follow are.
            await client.UpdateAttributeDefinitionAsync(token, first);
            await client.UpdateAttributeDefinitionAsync(second, token);
            Assert.Equal("Colour", (await client.GetAttributeDefinitionAsync(first.Id, null, token)).AttributeName);
            Assert.Equal("Length", (await client.GetAttributeDefinitionAsync(second.Id, null, token)).AttributeName);

            await client.DeleteAttributeDefinitionAsync(token, first.Id);
            await client.DeleteAttributeDefinitionAsync(second.Id, token);
            // A deleted definition reads back as null rather than raising the API exception.
            Assert.Null(await client.GetAttributeDefinitionAsync(first.Id, null, token));
            Assert.Null(await client.GetAttributeDefinitionAsync(token, second.Id, null));
        }

        /// <summary>
        /// Attributes are keyed by asset id and definition id together. Writing the same pair again
        /// replaces the value, and a delete takes the same pair.
        /// </summary>
        [Fact]
        public async Task AssetAttributes()
        {
            var (client, token) = await SignInAsync();
            var assetId = (await client.CreateAssetAsync(new Asset(), token)).Id;
            await client.AssignAssetAttribute(new AssetAttribute { AssetId = assetId, DefinitionId = 1, Value = "red" }, token);
            await client.CreateAssetAttributeAsync(new AssetAttribute { AssetId = assetId, DefinitionId = 2, Value = "big" }, token);
            // Listing order follows insertion: the value for definition 1 comes before the one for
            // definition 2.
            Assert.Equal(new[] { "red", "big" }, (await client.GetAssetAttributes(assetId, null, token)).Select(a => a.Value));
            Assert.Equal(2, (await client.GetAssetAttributesAsync(assetId, null, token)).Length);
            // These overloads list the attributes of every asset, so only membership is checked.
            Assert.Contains(await client.GetAssetAttributesAsync(token, null), a => a.AssetId == assetId);
            Assert.Contains(await client.GetAssetsAttributesAsync(null, token), a => a.AssetId == assetId);

            // Same asset and definition as the first write, so this replaces "red" instead of
            // adding a third attribute.
            await client.UpdateAssetAttribute(new AssetAttribute { AssetId = assetId, DefinitionId = 1, Value = "blue" }, token);
            await client.UpdateAssetAttributeAsync(new AssetAttribute { AssetId = assetId, DefinitionId = 2, Value = "small" }, token);
            // Updates keep each attribute in its place, and the list stays two long.
            Assert.Equal(new[] { "blue", "small" }, (await client.GetAssetAttributesAsync(assetId, null, token)).Select(a => a.Value));

            await client.DeleteAssetAttribute(assetId, 1, token);
            await client.DeleteAssetAttributeAsync(assetId, 2, token);
            // After both deletes the asset has no attributes, and the listing must come back
            // empty, not null.
            Assert.Empty(await client.GetAssetAttributes(assetId, null, token));
        }

        /// <summary>
        /// Mirrors the asset attributes on a seeded division; here the return value of the async
        /// update is checked too.
        /// </summary>
        [Fact]
        public async Task DivisionAttributes()
        {
            var (client, token) = await SignInAsync();
            var divisionId = (await SeedAsync(client, token, "divisions", new Division())).Id;
            await client.AssignDivisionAttribute(new DivisionAttribute { DivisionId = divisionId, DefinitionId = 1, Value = "a" }, token);
            await client.CreateDivisionAttributeAsync(new DivisionAttribute { DivisionId = divisionId, DefinitionId = 2, Value = "b" }, token);
            Assert.Equal(new[] { "a", "b" }, (await client.GetDivisionAttributes(divisionId, null, token)).Select(a => a.Value));
            Assert.Equal(2, (await client.GetDivisionAttributesAsync(divisionId, null, token)).Length);
            Assert.Contains(await client.GetDivisionAttributes(null, token), a => a.DivisionId == divisionId);
            Assert.Contains(await client.GetDivisionsAttributesAsync(null, token), a => a.DivisionId == divisionId);

            await client.UpdateDivisionAttribute(new DivisionAttribute { DivisionId = divisionId, DefinitionId = 1, Value = "c" }, token);
            // The update returns the stored attribute; 2L matches the type of DefinitionId in the
            // tuple comparison.
            var updated = await client.UpdateDivisionAttributeAsync(new DivisionAttribute { DivisionId = divisionId, DefinitionId = 2, Value = "d" }, token);
            Assert.Equal((divisionId, 2L, "d"), (updated.DivisionId, updated.DefinitionId, updated.Value));
            Assert.Equal(new[] { "c", "d" }, (await client.GetDivisionAttributesAsync(divisionId, null, token)).Select(a => a.Value));

            await client.DeleteDivisionAttribute(divisionId, 1, token);
            await client.DeleteDivisionAttributeAsync(divisionId, 2, token);
            Assert.Empty(await client.GetDivisionAttributesAsync(divisionId, null, token));
        }

        /// <summary>
        /// Follows the division attributes on a seeded driver, through add, create, update, remove
        /// and delete.
        /// </summary>
        [Fact]
        public async Task DriverAttributes()
        {
            var (client, token) = await SignInAsync();
            var driverId = (await SeedAsync(client, token, "drivers", new Driver())).Id;
            await client.AddDriverAttributeAsync(new DriverAttribute { DriverId = driverId, DefinitionId = 1, Value = "a" }, token);
            await client.CreateDriverAttributeAsync(new DriverAttribute { DriverId = driverId, DefinitionId = 2, Value = "b" }, token);
            Assert.Equal(new[] { "a", "b" }, (await client.GetDriverAttributesAsync(driverId, null, token)).Select(a => a.Value));
            Assert.Contains(await client.GetAllDriverAttributesAsync(null, token), a => a.DriverId == driverId);
            Assert.Contains(await client.GetDriversAttributesAsync(null, token), a => a.DriverId == driverId);

            await client.UpdateDriverAttributeAsync(new DriverAttribute { DriverId = driverId, DefinitionId = 1, Value = "c" }, token);
            // Only definition 1 was updated, so the listing must read "c" then "b": the update
            // changes one attribute in place.
            Assert.Equal(new[] { "c", "b" }, (await client.GetDriverAttributesAsync(driverId, null, token)).Select(a => a.Value));

            // Remove and delete both take a driver id and a definition id, and each takes away one
            // of the two attributes.
            await client.RemoveDriverAttributeAsync(driverId, 1, token);
            await client.DeleteDriverAttributeAsync(driverId, 2, token);
            Assert.Empty(await client.GetDriverAttributesAsync(driverId, null, token));
        }

        /// <summary>
        /// Three attributes are written so that each delete overload, including the token-first
        /// one, has its own attribute to remove.
        /// </summary>
        [Fact]
        public async Task GeofenceAttributes()
        {
            var (client, token) = await SignInAsync();
            var geofenceId = (await SeedAsync(client, token, "geofences", new Geofence())).Id;
            await client.AddGeofenceAttributeAsync(new GeofenceAttribute { GeofenceId = geofenceId, DefinitionId = 1, Value = "a" }, token);
            await client.CreateGeofenceAttributeAsync(new GeofenceAttribute { GeofenceId = geofenceId, DefinitionId = 2, Value = "b" }, token);
            await client.AddGeofenceAttributeAsync(new GeofenceAttribute { GeofenceId = geofenceId, DefinitionId = 3, Value = "e" }, token);
            Assert.Equal(new[] { "a", "b", "e" }, (await client.GetGeofenceAttributesAsync(geofenceId, null, token)).Select(a => a.Value));
            // GetGeofenceAttributeAsync fetches one attribute by geofence id and definition id.
            Assert.Equal("b", (await client.GetGeofenceAttributeAsync(token, geofenceId, 2)).Value);
            Assert.Contains(await client.GetAllGeofenceAttributesAsync(null, token), a => a.GeofenceId == geofenceId);
            Assert.Contains(await client.GetGeofencesAttributesAsync(null, token), a => a.GeofenceId == geofenceId);

            await client.UpdateGeofenceAttributeAsync(new GeofenceAttribute { GeofenceId = geofenceId, DefinitionId = 1, Value = "c" }, token);
            Assert.Equal("c", (await client.GetGeofenceAttributeAsync(token, geofenceId, 1)).Value);

            await client.RemoveGeofenceAttributeAsync(geofenceId, 1, token);
            await client.DeleteGeofenceAttributeAsync(geofenceId, 2, token);
            await client.DeleteGeofenceAttributeAsync(token, geofenceId, 3);
            Assert.Empty(await client.GetGeofenceAttributesAsync(geofenceId, null, token));

            // A second client, of the external type, runs the import with the first client's
            // token; only completion is checked.
            var external = NewClient(MelderaClientType.External);
            await external.ImportGeofenceAttributesAsync(token);
        }

        [Fact]
        public async Task MapItems()
        {
            var (client, token) = await SignInAsync();
            var first = await client.CreateMapItemAsync(token, new MapItem { Name = "Fuel", Latitude = 45.4 });
            var second = await client.CreateMapItemAsync(new MapItem { Name = "Depot", Longitude = -75.7 }, token);
            Assert.Contains(await client.GetMapItemsAsync(token, null), m => m.Id == second.Id);
            Assert.Contains(await client.GetMapItemsAsync(null, token), m => m.Id == first.Id);
            Assert.Equal(45.4, (await client.GetMapItemAsync(token, first.Id, null)).Latitude);
            Assert.Equal(-75.7, (await client.GetMapItemAsync(second.Id, null, token)).Longitude);

            first.Name = "Gas";
            second.Name = "Yard";
            Assert.Equal("Gas", (await client.UpdateMapItemAsync(token, first)).Name);
            Assert.Equal("Yard", (await client.UpdateMapItemAsync(second, token)).Name);
            Assert.Equal("Yard", (await client.GetMapItemAsync(token, second.Id, null)).Name);

            await client.DeleteMapItemAsync(token, first.Id);
            await client.DeleteMapItemAsync(second.Id, token);
            Assert.Null(await client.GetMapItemAsync(first.Id, null, token));
            Assert.Null(await client.GetMapItemAsync(token, second.Id, null));
        }

        [Fact]
        public async Task Blobs()
        {
            var (client, token) = await SignInAsync();
            var blob = await SeedAsync(client, token, "blobs", new Blob { Description = "photo" });
            Assert.Contains(await client.GetBlobsAsync(token, null), b => b.Id == blob.Id);
            Assert.Contains(await client.GetBlobsAsync(null, token), b => b.Id == blob.Id);
            Assert.Equal("photo", (await client.GetBlobAsync(token, blob.Id, null)).Description);
            Assert.Equal("photo", (await client.GetBlobAsync(blob.Id, null, token)).Description);
        }

        /// <summary>
        /// Checks what the RequestCompleted event reports across several kinds of call.
        /// </summary>
        [Fact]
        public async Task RequestsAsAWhole()
        {
            var (client, token) = await SignInAsync();
            // The timeout set on the client must reach every request, as the assertion at 473
            // requires.
            client.Timeout = TimeSpan.FromSeconds(30);
            var completed = new List<ApiRequestCompletedEventArgs>();
            // The handler is attached after SignInAsync, so the list begins with the first asset
            // call.
            client.RequestCompleted += (sender, e) => completed.Add(e);

            var asset = await client.SaveNewAssetAsync(token, new Asset());
            await client.GetAssetAsync(asset.Id, null, token);
            await client.GetBlobsAsync(null, token);
            await client.GetTerminalsAsync(null, token);

            // Each call is awaited in turn, so events arrive in call order. Substring(5) drops the
            // five leading characters every path shares. Of what remains, the blobs path alone
            // carries a version segment and a lower-case resource name.
            Assert.Equal(new[] { "Assets", "Assets/" + asset.Id, "v1.109.1/blobs", "Terminals" },
                completed.Select(e => e.Request.RequestUri.AbsolutePath.Substring(5)));
            Assert.All(completed, e => Assert.Equal(TimeSpan.FromSeconds(30), e.Request.Timeout));
            // Every recorded response must be 200 OK.
            Assert.All(completed, e => Assert.Equal(System.Net.HttpStatusCode.OK, e.Response.StatusCode));
        }
    }
}
