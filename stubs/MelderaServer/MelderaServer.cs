// A plain stand-in for the Meldera servers (the REST API and its OAuth2 token server); not the real Meldera server.
// It issues and checks bearer tokens and keeps what is posted in an in-memory store, answering from it.
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Web;

namespace Meldera.Stubs
{
    /// <summary>
    /// The stand-in server: OAuth2 under "oauth2/", the REST API under "api/".
    /// </summary>
    public sealed class MelderaServer : IDisposable
    {
        private const string NotFound = "{\"Type\":\"NotFound\",\"Message\":\"No result found.\"}";
        private const string NoError = "NoError";

        // Paths that name the same collection as another path
        private static readonly (Regex Pattern, string Replacement)[] Aliases =
        {
            (new Regex(@"^assetattributes/(\d+)/(\d+)$"), "assets/$2/attributes/$1"),
            (new Regex(@"^assetattributes"), "assets/attributes"),
            (new Regex(@"^divisionattributes"), "divisions/attributes"),
            (new Regex(@"^loneworkerreport/"), "loneworker/"),
            (new Regex(@"^notifications/settings"), "notificationssettings"),
            (new Regex(@"^notifications/subscribe"), "notificationssubscription"),
            (new Regex(@"^privilege$"), "privileges"),
            (new Regex(@"^iftareport"), "ifta"),
        };

        private readonly HttpListener _listener = new HttpListener();
        private readonly string _clientId;
        private readonly string _clientSecret;
        private readonly object _lock = new object();
        private readonly Dictionary<string, List<JsonObject>> _store = new Dictionary<string, List<JsonObject>>();
        private readonly Dictionary<string, Grant> _accessTokens = new Dictionary<string, Grant>();
        private readonly Dictionary<string, Grant> _refreshTokens = new Dictionary<string, Grant>();
        private readonly Dictionary<string, string> _codes = new Dictionary<string, string>();
        private long _lastId;

        public MelderaServer(string address, string clientId, string clientSecret)
        {
            _listener.Prefixes.Add(address);
            _clientId = clientId;
            _clientSecret = clientSecret;
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(AcceptAsync);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private async Task AcceptAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();

            Answer answer;
            try
            {
                lock (_lock)
                    answer = Route(context.Request, body);
            }
            catch (Exception x)
            {
                answer = new Answer(500, new JsonObject { ["Message"] = x.Message }.ToJsonString());
            }

            var response = context.Response;
            response.StatusCode = answer.Status;
            if (answer.Location != null)
                response.RedirectLocation = answer.Location;
            response.ContentType = "application/json";
            var bytes = Encoding.UTF8.GetBytes(answer.Body);
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private Answer Route(HttpListenerRequest request, string body)
        {
            var path = request.Url.AbsolutePath.Trim('/');
            if (path.StartsWith("oauth2/", StringComparison.OrdinalIgnoreCase))
                return OAuth2(request, path.Substring(7).ToLowerInvariant(), body);

            if (!path.StartsWith("api/", StringComparison.OrdinalIgnoreCase))
                return new Answer(404, NotFound);

            var grant = GetBearerGrant(request);
            if (grant == null)
                return new Answer(401, "{\"Message\":\"Authorization has been denied for this request.\"}");

            return Api(request, path.Substring(4).Split('/').Select(Uri.UnescapeDataString).ToList(), body, grant);
        }

        #region OAuth2

        private Answer OAuth2(HttpListenerRequest request, string path, string body)
        {
            // This stub issues a code and redirects at once, with no sign-in, no consent step and
            // no check of response_type. An OAuth2 authorization server under RFC 6749 first
            // authenticates the user and obtains their approval before redirecting with a code.
            if (path == "authorize")
            {
                var redirect = request.QueryString["redirect_uri"];
                if (request.QueryString["client_id"] != _clientId || string.IsNullOrEmpty(redirect))
                    return Error("invalid_client");

                var code = NewToken();
                _codes.Add(code, redirect);
                var state = request.QueryString["state"];
                return new Answer(302, "{}",
                    redirect + (redirect.Contains('?') ? "&" : "?") + "code=" + code + (state == null ? "" : "&state=" + Uri.EscapeDataString(state)));
            }

            if (path == "token/revoke")
            {
                var grant = GetBearerGrant(request);
                if (grant == null)
                    return new Answer(401, "{\"error\":\"invalid_token\"}");
                grant.Revoked = true;
                return new Answer(200, "{}");
            }

            if (path != "token")
                return new Answer(404, NotFound);

            var expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(_clientId + ":" + _clientSecret));
            if (request.Headers["Authorization"] != expected)
                return Error("invalid_client");

            var form = HttpUtility.ParseQueryString(body);
            switch (form["grant_type"])
            {
                case "client_credentials":
                    // This stub also returns a refresh token for a client-credentials grant, while
                    // RFC 6749 says one should not be included for this grant.
                    return Issue(new Grant { GrantType = "client_credentials", Scope = form["scope"] });
                case "authorization_code":
                    return _codes.Remove(form["code"] ?? "", out var codeRedirect) && codeRedirect == form["redirect_uri"] ? Issue(new Grant { GrantType = "authorization_code" }) : Error("invalid_grant");
                case "refresh_token":
                    var refreshToken = form["refresh_token"] ?? "";
                    if (!_refreshTokens.TryGetValue(refreshToken, out var refreshed) || refreshed.Revoked)
                        return Error("invalid_grant");
                    _refreshTokens.Remove(refreshToken);
                    return Issue(refreshed);
                default:
                    return Error("unsupported_grant_type");
            }
        }

        private Answer Issue(Grant grant)
        {
            var accessToken = NewToken();
            var refreshToken = NewToken();
            _accessTokens[accessToken] = grant;
            _refreshTokens[refreshToken] = grant;
            return new Answer(200, new JsonObject
            {
                ["access_token"] = accessToken,
                ["refresh_token"] = refreshToken,
                ["token_type"] = "bearer",
                ["expires_in"] = 3600,
                ["scope"] = grant.Scope
            }.ToJsonString());
        }

        private Grant GetBearerGrant(HttpListenerRequest request)
        {
            var header = request.Headers["Authorization"] ?? "";
            return header.StartsWith("Bearer ", StringComparison.Ordinal) &&
                   _accessTokens.TryGetValue(header.Substring(7), out var grant) && !grant.Revoked
                ? grant
                : null;
        }

        private static Answer Error(string error)
        {
            return new Answer(400, new JsonObject { ["error"] = error }.ToJsonString());
        }

        private static string NewToken()
        {
            return Guid.NewGuid().ToString("N");
        }

        #endregion

        #region API

        private Answer Api(HttpListenerRequest request, List<string> segments, string body, Grant grant)
        {
            long? divisionId = null;
            if (segments.Count > 0 && long.TryParse(segments[0], out var leadingDivision))
            {
                divisionId = leadingDivision;
                segments.RemoveAt(0);
            }

            var envelope = segments.Count > 0 && segments[0].StartsWith("v1.", StringComparison.Ordinal);
            if (envelope)
                segments.RemoveAt(0);

            var method = request.HttpMethod;
            if (method == "POST" && segments.Count > 1 && segments[^1].Equals("Delete", StringComparison.OrdinalIgnoreCase))
            {
                method = "DELETE";
                segments.RemoveAt(segments.Count - 1);
            }

            var route = string.Join("/", segments).ToLowerInvariant();
            if (route.StartsWith("util/", StringComparison.Ordinal) || route.StartsWith("proc/", StringComparison.Ordinal))
                return ConvertDate(string.Join("/", segments.Take(2)).ToLowerInvariant(), segments, request);

            foreach (var alias in Aliases)
                route = alias.Pattern.Replace(route, alias.Replacement);

            if (route == "privileges")
                return Ok(new JsonArray(new[] { grant.GrantType }.Concat((grant.Scope ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries))
                    .Select(name => (JsonNode)new JsonObject { ["Name"] = name }).ToArray()));

            var query = request.QueryString;
            if (route == "ifta")
                return Ifta(query);

            // Collection names, the parent item's id between them, the item's key at the end, and the asset of latest-of paths
            var names = new List<string>();
            var filters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            long? key = null;
            bool latest = false, assetSegment = false;
            var routeSegments = route.Split('/');
            for (var i = 0; i < routeSegments.Length; i++)
            {
                var segment = routeSegments[i];
                if (long.TryParse(segment, out var number))
                {
                    if (latest || assetSegment)
                        filters["AssetId"] = segment;
                    else if (i < routeSegments.Length - 1)
                        filters[Singular(names[^1]) + "Id"] = segment;
                    else
                        key = number;
                }
                else if (segment == "latest")
                    latest = true;
                else if (segment == "asset")
                    assetSegment = true;
                else
                    names.Add(segment);
            }

            var collection = string.Join("/", names);
            var keyProperty = collection.EndsWith("attributes", StringComparison.Ordinal) ? "DefinitionId" : "Id";
            if (!_store.TryGetValue(collection, out var items))
                _store[collection] = items = new List<JsonObject>();

            var item = string.IsNullOrWhiteSpace(body) ? null : JsonNode.Parse(body) as JsonObject;
            if (item == null && method == "POST")
                return Ok(new JsonObject(), envelope);
            if (item == null && method == "PUT")
                return new Answer(400, "{\"Message\":\"A body is required.\"}");

            // A sub-collection written without its parent in the path takes the parent from the body
            var parentProperty = names.Count > 1 ? Singular(names[0]) + "Id" : null;
            if (item != null && parentProperty != null && !filters.ContainsKey(parentProperty) && Get(item, parentProperty) != null)
                filters[parentProperty] = Get(item, parentProperty).ToString();

            bool Matches(JsonObject candidate) =>
                (divisionId == null || Get(candidate, "DivisionId") == null || Get(candidate, "DivisionId").ToString() == divisionId.ToString()) &&
                filters.All(f => string.Equals(Get(candidate, f.Key)?.ToString(), f.Value, StringComparison.OrdinalIgnoreCase));

            switch (method)
            {
                case "GET":
                    return Read(items.Where(Matches).Where(o => MatchesQuery(o, query)).ToList(), key, keyProperty,
                        latest, assetSegment && filters.ContainsKey("AssetId"), collection, names.LastOrDefault(), query, request.Headers["result-size"], envelope);
                case "POST":
                    return Create(collection, items, item, filters, envelope);
                case "PUT":
                    if (collection.EndsWith("settings", StringComparison.Ordinal))
                    {
                        items.Clear();
                        items.Add(item);
                        return Ok(item, envelope);
                    }

                    var keyValue = key?.ToString(CultureInfo.InvariantCulture) ?? Get(item, keyProperty)?.ToString();
                    if (keyValue == null || keyValue == "0")
                        return Create(collection, items, item, filters, envelope);

                    var index = items.FindIndex(o => Matches(o) && Get(o, keyProperty)?.ToString() == keyValue);
                    if (index < 0)
                        return new Answer(404, NotFound);

                    foreach (var filter in filters)
                        Set(item, filter.Key, JsonValue.Create(long.Parse(filter.Value, CultureInfo.InvariantCulture)));
                    Set(item, keyProperty, JsonValue.Create(long.Parse(keyValue, CultureInfo.InvariantCulture)));
                    if (Get(item, "Id") == null && Get(items[index], "Id") != null)
                        Set(item, "Id", Get(items[index], "Id").DeepClone());
                    items[index] = item;
                    return Ok(item, envelope);
                case "DELETE":
                    var removed = items.RemoveAll(o => Matches(o) && (key == null || Get(o, keyProperty)?.ToString() == key.ToString()));
                    return removed == 0 ? new Answer(404, NotFound) : Ok(new JsonObject(), envelope);
                default:
                    return new Answer(405, "{\"Message\":\"Method not allowed.\"}");
            }
        }

        private Answer Read(List<JsonObject> found, long? key, string keyProperty, bool latest, bool latestOfAsset,
            string collection, string name, System.Collections.Specialized.NameValueCollection query, string resultSize, bool envelope)
        {
            bool single;
            if (latest)
            {
                found = found.GroupBy(o => Get(o, "AssetId")?.ToString()).Select(g => g.Last()).ToList();
                single = latestOfAsset || query["assetid"] != null;
            }
            else if (key != null)
            {
                found = found.Where(o => Get(o, keyProperty)?.ToString() == key.ToString()).ToList();
                single = true;
            }
            else if (query["serialno"] != null)
            {
                found = found.Where(o => Get(o, "SerialNumber")?.ToString() == query["serialno"]).ToList();
                single = true;
            }
            else
            {
                single = collection.EndsWith("settings", StringComparison.Ordinal);
            }

            if (single)
            {
                if (found.Count == 0)
                    return new Answer(404, NotFound);
                var one = found[0].DeepClone();
                return Ok(envelope ? new JsonObject { [Singular(name)] = one } : one);
            }

            if (int.TryParse(resultSize, out var size))
                found = found.Take(size).ToList();
            var list = new JsonArray(found.Select(o => o.DeepClone()).ToArray());
            return Ok(envelope ? new JsonObject { [name] = list } : list);
        }

        private Answer Create(string collection, List<JsonObject> items, JsonObject item, Dictionary<string, string> filters, bool envelope)
        {
            if (collection == "statuses" && Get(item, "AssetId") is JsonNode assetId &&
                !(_store.TryGetValue("assets", out var assets) && assets.Any(a => Get(a, "Id")?.ToString() == assetId.ToString())))
            {
                return Ok(new JsonObject { ["ErrorCode"] = "AssetNotFound", ["Message"] = "Asset " + assetId + " not found." });
            }

            foreach (var filter in filters)
                Set(item, filter.Key, JsonValue.Create(long.Parse(filter.Value, CultureInfo.InvariantCulture)));
            if (Get(item, "Id") == null || Get(item, "Id").ToString() == "0")
                Set(item, "Id", JsonValue.Create(++_lastId));
            items.Add(item);
            return Ok(item, envelope);
        }

        /// <summary>
        /// A write's answer: what was stored beside "ErrorCode":"NoError" (inside "Result" on the versioned paths).
        /// </summary>
        private static Answer Ok(JsonObject item, bool envelope)
        {
            var answer = envelope ? new JsonObject { ["Result"] = item.DeepClone() } : (JsonObject)item.DeepClone();
            answer["ErrorCode"] = NoError;
            return Ok(answer);
        }

        private static Answer Ok(JsonNode node)
        {
            return new Answer(200, node.ToJsonString());
        }

        /// <summary>
        /// Keeps the items whose properties equal the query parameters that name them, whose ids are in the id lists
        /// ("driverIds" for "DriverId"), and whose Timestamp lies between the start and end dates.
        /// </summary>
        private static bool MatchesQuery(JsonObject item, System.Collections.Specialized.NameValueCollection query)
        {
            var timestamp = Get(item, "Timestamp")?.ToString();
            return query.AllKeys.Where(k => k != null && item.Any(p => string.Equals(p.Key, k, StringComparison.OrdinalIgnoreCase)))
                    .All(k => string.Equals(Get(item, k)?.ToString(), query[k], StringComparison.OrdinalIgnoreCase)) &&
                query.AllKeys.Where(k => k != null && k.EndsWith("Ids", StringComparison.OrdinalIgnoreCase) && Get(item, k[..^1]) != null)
                    .All(k => query[k].Split(',').Contains(Get(item, k[..^1]).ToString())) &&
                (timestamp == null || query["startdatetime"] == null || ParseUtc(timestamp) >= ParseUtc(query["startdatetime"])) &&
                (timestamp == null || query["enddatetime"] == null || ParseUtc(timestamp) <= ParseUtc(query["enddatetime"]));
        }

        #endregion

        #region Computed answers

        /// <summary>
        /// Dates of a division's time zone: UTC to local, local to UTC, and the local date of a moment.
        /// </summary>
        private Answer ConvertDate(string procedure, List<string> segments, HttpListenerRequest request)
        {
            string divisionId, date;
            if (procedure.StartsWith("util/", StringComparison.Ordinal) && segments.Count == 4)
            {
                divisionId = segments[2];
                date = segments[3];
            }
            else if (procedure == "proc/todate")
            {
                var value = Uri.UnescapeDataString(request.Url.Query.TrimStart('?').Split('?')[0]);
                divisionId = value.Substring(value.LastIndexOf('/') + 1);
                date = value.Substring(0, value.LastIndexOf('/'));
            }
            else
            {
                divisionId = request.QueryString["divisionId"];
                date = request.QueryString["datetime"];
            }

            var division = _store.TryGetValue("divisions", out var divisions)
                ? divisions.FirstOrDefault(d => Get(d, "Id")?.ToString() == divisionId)
                : null;
            if (division == null || date == null)
                return new Answer(404, NotFound);

            var timeZone = TimeZoneInfo.FindSystemTimeZoneById(Get(division, "Timezone").ToString());
            string result;
            if (procedure == "util/convertlocaltoutc")
            {
                var local = DateTime.SpecifyKind(DateTime.Parse(date, CultureInfo.InvariantCulture), DateTimeKind.Unspecified);
                result = TimeZoneInfo.ConvertTimeToUtc(local, timeZone).ToString("s", CultureInfo.InvariantCulture) + "Z";
            }
            else
            {
                var local = TimeZoneInfo.ConvertTimeFromUtc(ParseUtc(date), timeZone);
                result = (procedure == "util/convertutctolocal" ? local : local.Date).ToString("s", CultureInfo.InvariantCulture);
            }

            return Ok(new JsonObject { ["DateTime"] = result });
        }

        /// <summary>
        /// The IFTA report of the stored statuses between the start and end dates: a row a day, with the distance
        /// driven in each state (the odometer's rise up to each status, counted in that status's state).
        /// </summary>
        private Answer Ifta(System.Collections.Specialized.NameValueCollection query)
        {
            var start = ParseUtc(query["startdatetime"]);
            var end = ParseUtc(query["enddatetime"]);
            var statuses = (_store.TryGetValue("statuses", out var items) ? items : new List<JsonObject>())
                .Where(o => MatchesQuery(o, query) && Get(o, "CreatedOn") != null && Get(o, "Odometer") != null)
                .Select(o => (Status: o, At: ParseUtc(Get(o, "CreatedOn").ToString()), Odometer: (double)Get(o, "Odometer")))
                .Where(s => s.At >= start && s.At <= end)
                .OrderBy(s => s.At)
                .ToList();

            var rows = statuses.GroupBy(s => s.At.Date).Select(day =>
            {
                var list = day.ToList();
                var provinces = list.Skip(1).Select((s, i) => (State: Get(s.Status, "State")?.ToString(), Distance: s.Odometer - list[i].Odometer))
                    .GroupBy(p => p.State)
                    .Select(p => (JsonNode)new JsonObject { ["Province"] = p.Key, ["Total"] = p.Sum(x => x.Distance), ["TotalOffRoad"] = 0 });
                return (JsonNode)new JsonObject
                {
                    ["Date"] = day.Key.ToString("s", CultureInfo.InvariantCulture),
                    ["Origin"] = Get(list[0].Status, "City")?.DeepClone(),
                    ["Destination"] = Get(list[^1].Status, "City")?.DeepClone(),
                    ["StartOdometer"] = list[0].Odometer,
                    ["EndOdometer"] = list[^1].Odometer,
                    ["Total"] = list[^1].Odometer - list[0].Odometer,
                    ["TotalOffRoad"] = 0,
                    ["Provinces"] = new JsonArray(provinces.ToArray())
                };
            });
            return Ok(new JsonArray(rows.ToArray()));
        }

        #endregion

        #region Helpers

        private static DateTime ParseUtc(string value)
        {
            return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        private static string Singular(string name)
        {
            return name.EndsWith("s", StringComparison.Ordinal) ? name.Substring(0, name.Length - 1) : name;
        }

        private static JsonNode Get(JsonObject item, string name)
        {
            return item.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value;
        }

        private static void Set(JsonObject item, string name, JsonNode value)
        {
            item[item.Select(p => p.Key).FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase)) ?? name] = value;
        }

        private sealed class Grant
        {
            public string GrantType { get; set; }
            public string Scope { get; set; }
            public bool Revoked { get; set; }
        }

        private sealed class Answer
        {
            public Answer(int status, string body, string location = null)
            {
                Status = status;
                Body = body;
                Location = location;
            }

            public int Status { get; }
            public string Body { get; }
            public string Location { get; }
        }

        #endregion
    }
}
