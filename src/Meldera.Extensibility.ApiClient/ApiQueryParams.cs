/*
 * Turns optional filter settings into the query string and custom headers of a request.
 * ToQueryParams maps every set property to a name/value pair and leaves out null, blank or empty
 * values, so unset properties add nothing. ToCustomHeaders does the same for the result size limit
 * and the UTC flag. ApiRequest merges those headers into its own and passes the pairs to
 * MelderaApiClient.ToQueryStringUrl. Its path constructor puts DivisionId in front of the path;
 * DivisionId appears in the query only when DivisionIdAsQueryStringParam is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http.Headers;

namespace Meldera.Extensibility.ApiClient
{
    public class ApiQueryParams
    {
        /// <summary>
        /// Backing field for DivisionIdAsQueryStringParam; it is false by default, which keeps the
        /// division id out of the query string.
        /// </summary>
        private bool _divisionIdAsQueryStringParam;

        /// <summary>
        /// MessageCodes starts as an empty list, so it adds nothing to the query until codes are
        /// put in it.
        /// </summary>
        public ApiQueryParams(long? divisionId = null)
        {
            MessageCodes = new List<string>();

            DivisionId = divisionId;
        }

        public Dictionary<string, string> Attributes { get; set; }

        public long? DivisionId { get; set; }

        public List<long> DivisionIds { get; set; }

        public int? MaxQuerySize { get; set; }

        public bool? ReturnUtc { get; set; }

        public bool? IncludeChildDivisions { get; set; }

        public bool? IncludeDisabledAssets { get; set; }

        public bool? IncludeDisabledTerminals { get; set; }

        public bool? IncludeInvalidStatuses { get; set; }

        public bool? IncludeHistory { get; set; }

        public bool? IncludeSensorsData { get; set; }

        public bool? IncludeGeographyData { get; set; }

        public bool? IncludeDriverData { get; set; }

        public bool? IncludeDriverPassword { get; set; }

        public bool? IncludeDisabledSensors { get; set; }

        public DateTime? StartDateTime { get; set; }

        public DateTime? EndDateTime { get; set; }

        public DateTime? DateTime { get; set; }

        public IEnumerable<string> MessageCodes { get; set; }

        public IEnumerable<string> DriverStatuses { get; set; }

        public long? AssetId { get; set; }

        public List<long> AssetIds { get; set; }

        public long? TerminalId { get; set; }

        public long? FromTerminalId { get; set; }

        public long? DriverId { get; set; }

        public List<long> DriverIds { get; set; }

        public List<long> GeofenceIds { get; set; }

        public long? VisibleForUserId { get; set; }

        public long? VisibleForDriverId { get; set; }

        public long? AfterId { get; set; }

        public string TerminalSerialNo { get; set; }

        public string GroupBy { get; set; }

        public bool? OdometerCalculated { get; set; }

        public bool? HourmeterCalculated { get; set; }

        public string EntityType { get; set; }

        public Dictionary<string, string> CustomParams { get; set; }

        public string ContentCategory { get; set; }

        public string ContentGroup { get; set; }

        public string ContentDescription { get; set; }

        public string OrderBy { get; set; }

        public string SelectList { get; set; }

        public string WhereClause { get; set; }

        /// <summary>
        /// When true and DivisionId has a value, ToQueryParams adds a "divisionId" pair; being
        /// internal, only code in this assembly can turn it on.
        /// </summary>
        internal bool DivisionIdAsQueryStringParam
        {
            get { return _divisionIdAsQueryStringParam; }
            set { _divisionIdAsQueryStringParam = value; }
        }

        /// <summary>
        /// Builds the pairs in a fixed order: flags, dates, lists, ids, strings, custom parameters,
        /// then content, order, select and where text. Only the custom-parameter step replaces an
        /// existing key; every other step adds a key of its own.
        /// </summary>
        internal Dictionary<string, string> ToQueryParams()
        {
            // Keys ignore case, so a custom parameter named "AssetId" replaces the built-in
            // "assetid" pair instead of sitting beside it.
            var queryParams = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            if (DivisionIdAsQueryStringParam && DivisionId.HasValue)
            {
                queryParams
                    .Add("divisionId", DivisionId.Value.ToString(CultureInfo.InvariantCulture));
            }

            if (IncludeChildDivisions != null)
            {
                // Convert.ToString on a bool yields "True" or "False", capitalized; every Include
                // flag is sent this way whether true or false.
                queryParams.Add("includechilddivisions", Convert.ToString(IncludeChildDivisions.Value));
            }

            if (IncludeDisabledAssets != null)
            {
                queryParams.Add("includedisabledassets", Convert.ToString(IncludeDisabledAssets.Value));
            }

            if (IncludeDisabledTerminals != null)
            {
                queryParams.Add("includedisabledterminals", Convert.ToString(IncludeDisabledTerminals.Value));
            }

            if (IncludeDisabledSensors != null)
            {
                queryParams.Add("includedisabledsensors", Convert.ToString(IncludeDisabledSensors.Value));
            }

            if (IncludeSensorsData != null)
            {
                queryParams.Add("includesensorsdata", Convert.ToString(IncludeSensorsData.Value));
            }

            if (IncludeInvalidStatuses != null)
            {
                queryParams.Add("includeinvalidstatuses", Convert.ToString(IncludeInvalidStatuses.Value));
            }

            if (IncludeDriverData != null)
            {
                queryParams.Add("includedriverdata", Convert.ToString(IncludeDriverData.Value));
            }

            if (IncludeGeographyData != null)
            {
                queryParams.Add("includegeographydata", Convert.ToString(IncludeGeographyData.Value));
            }

            if (IncludeDriverPassword != null)
            {
                queryParams.Add("includedriverpassword", Convert.ToString(IncludeDriverPassword.Value));
            }

            if (IncludeHistory != null)
            {
                queryParams.Add("includehistory", Convert.ToString(IncludeHistory.Value));
            }

            // All three dates go through DateTimeToString, so they share one format and the same
            // handling of DateTimeKind.
            if (StartDateTime != null)
                queryParams.Add("startdatetime", DateTimeToString(StartDateTime.Value));

            if (EndDateTime != null)
                queryParams.Add("enddatetime", DateTimeToString(EndDateTime.Value));

            if (DateTime != null)
                queryParams.Add("datetime", DateTimeToString(DateTime.Value));

            // Blank entries are dropped and the rest joined with commas; these values are not
            // trimmed or deduplicated, unlike the id lists below.
            AddListValue(queryParams, "messagecodes", MessageCodes);
            AddListValue(queryParams, "driverstatuses", DriverStatuses);

            if (AssetId.HasValue)
                queryParams.Add("assetid", AssetId.Value.ToString(CultureInfo.InvariantCulture));

            if (AssetIds != null)
            {
                // Ids are deduplicated and sorted before joining, e.g. [5, 3, 5] becomes "3,5"; an
                // empty list adds no pair at all.
                var values = AssetIds.Distinct().OrderBy(i => i).ToList();
                if (values.Count > 0)
                {
                    queryParams.Add("assetIds", string.Join(",", values));
                }
            }

            if (DriverIds != null)
            {
                var values = DriverIds.Distinct().OrderBy(i => i).ToList();
                if (values.Count > 0)
                {
                    queryParams.Add("driverIds", string.Join(",", values));
                }
            }

            if (GeofenceIds != null)
            {
                var values = GeofenceIds.Distinct().OrderBy(i => i).ToList();
                if (values.Count > 0)
                {
                    queryParams.Add("geofenceIds", string.Join(",", values));
                }
            }

            if (DivisionIds != null)
            {
                var values = DivisionIds.Distinct().OrderBy(i => i).ToList();
                if (values.Count > 0)
                {
                    queryParams.Add("divisionIds", string.Join(",", values));
                }
            }

            if (Attributes != null)
            {
                // Each key and value is escaped with Uri.EscapeDataString and the pairs are joined
                // with ";", e.g. {"a b": "1", "c": "2"} gives "a%20b=1;c=2". An empty dictionary
                // still adds "attributes" with an empty value.
                queryParams.Add("attributes", string.Join(";", Attributes
                    .Select(a => string.Format("{0}={1}", Uri.EscapeDataString(a.Key), Uri.EscapeDataString(a.Value)))
                    .ToList()));
            }

            if (TerminalId.HasValue)
                queryParams.Add("terminalid", TerminalId.Value.ToString(CultureInfo.InvariantCulture));

            if (FromTerminalId.HasValue)
                queryParams.Add("fromterminalid", FromTerminalId.Value.ToString(CultureInfo.InvariantCulture));

            if (AfterId.HasValue)
                queryParams.Add("afterid", AfterId.Value.ToString(CultureInfo.InvariantCulture));

            if (DriverId.HasValue)
                queryParams.Add("driverid", DriverId.Value.ToString(CultureInfo.InvariantCulture));

            if (VisibleForUserId.HasValue)
                queryParams.Add("visibleforuserid", VisibleForUserId.Value.ToString(CultureInfo.InvariantCulture));

            if (VisibleForDriverId.HasValue)
                queryParams.Add("visiblefordriverid", VisibleForDriverId.Value.ToString(CultureInfo.InvariantCulture));

            // Sent under "serialno", trimmed; a whitespace-only serial number is left out.
            if (!string.IsNullOrWhiteSpace(TerminalSerialNo))
                queryParams.Add("serialno", TerminalSerialNo.Trim());

            if (!string.IsNullOrWhiteSpace(GroupBy))
                queryParams.Add("groupby", GroupBy.Trim());

            // Only a true value is sent; false and null both leave the parameter out.
            if (OdometerCalculated == true)
                queryParams.Add("odometercalculated", Convert.ToString(OdometerCalculated.Value));

            if (HourmeterCalculated == true)
                queryParams.Add("hourmetercalculated", Convert.ToString(HourmeterCalculated.Value));

            if (!string.IsNullOrWhiteSpace(EntityType))
                queryParams.Add("entitytype", EntityType.Trim());

            // Custom parameters run after the built-in pairs above, so they can replace any of
            // them with their own value.
            if (CustomParams != null)
            {
                foreach (var customParam in CustomParams)
                {
                    // A pair whose key or value is null or whitespace is skipped rather than sent
                    // empty.
                    if (string.IsNullOrWhiteSpace(customParam.Key) || string.IsNullOrWhiteSpace(customParam.Value))
                    {
                        continue;
                    }

                    var key = customParam.Key.Trim();
                    var value = customParam.Value.Trim();
                    // Replacing rather than adding keeps a repeated or built-in key from failing
                    // on Dictionary.Add.
                    if (queryParams.ContainsKey(key))
                    {
                        queryParams[key] = value;
                    }
                    else
                    {
                        queryParams.Add(key, value);
                    }
                }
            }

            // Unlike serialno, groupby and entitytype, these six strings are sent untrimmed,
            // exactly as set.
            if (!string.IsNullOrWhiteSpace(ContentCategory))
                queryParams.Add("contentcategory", ContentCategory);
            if (!string.IsNullOrWhiteSpace(ContentGroup))
                queryParams.Add("contentgroup", ContentGroup);
            if (!string.IsNullOrWhiteSpace(ContentDescription))
                queryParams.Add("contentdescription", ContentDescription);
            if (!string.IsNullOrWhiteSpace(OrderBy))
                queryParams.Add("orderby", OrderBy);
            if (!string.IsNullOrWhiteSpace(SelectList))
                queryParams.Add("selectlist", SelectList);
            if (!string.IsNullOrWhiteSpace(WhereClause))
                queryParams.Add("whereclause", WhereClause);

            return queryParams;
        }

        /// <summary>
        /// Adds one comma-joined pair for a list of strings; a null list, or one holding only blank
        /// entries, adds nothing.
        /// </summary>
        private void AddListValue(Dictionary<string, string> queryParams, string parameterName,
            IEnumerable<string> values)
        {
            if (values == null)
            {
                return;
            }
            var v = values.Where(it => !string.IsNullOrWhiteSpace(it)).ToList();
            if (v.Count > 0)
            {
                var value = string.Join(",", v);
                if (!string.IsNullOrWhiteSpace(value))
                    queryParams.Add(parameterName, value);
            }
        }

        /// <summary>
        /// Formats with the "s" pattern, yyyy-MM-ddTHH:mm:ss, with no fraction or offset.
        /// Unspecified values are relabeled Local with the same ticks. Only Utc values get a
        /// trailing "Z", e.g. a Utc 10:30 gives "…T10:30:00Z" while Local or Unspecified gives
        /// "…T10:30:00". The variable named utc holds local time in the non-Utc cases; nothing is
        /// converted.
        /// </summary>
        private string DateTimeToString(DateTime date)
        {
            DateTime utc = date.Kind == DateTimeKind.Unspecified ? new DateTime(date.Ticks, DateTimeKind.Local) : date;
            var value = utc.ToString("s", CultureInfo.InvariantCulture);
            if (utc.Kind == DateTimeKind.Utc)
            {
                value += "Z";
            }
            return value;
        }
        
        /// <summary>
        /// Returns the request headers carried by these parameters; ApiRequest.ApplyQueryParams
        /// passes each one to AddHeader.
        /// </summary>
        internal Dictionary<string, string> ToCustomHeaders()
        {
            var headers = new Dictionary<string, string>();

            // A negative MaxQuerySize is ignored, while zero is sent as "0".
            if (MaxQuerySize.HasValue && MaxQuerySize.Value >= 0)
                headers.Add("result-size", MaxQuerySize.Value.ToString(CultureInfo.InvariantCulture));
            // bool.ToString gives "True" or "False"; both are sent, so only null leaves the header
            // out.
            if (ReturnUtc.HasValue)
                headers.Add("ReturnUTC", ReturnUtc.Value.ToString());

            return headers;
        }
    }
}
