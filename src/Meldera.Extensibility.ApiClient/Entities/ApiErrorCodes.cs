namespace Meldera.Extensibility.ApiClient.Entities
{
    /// <summary>
    /// The error codes that the API server answers a write with.
    /// </summary>
    public enum ApiErrorCodes
    {
        /// <summary>
        /// Values count from 0 in this order; any code but NoError makes HandleApiStatusResult
        /// throw.
        /// </summary>
        NoError,
        Unknown,
        AssetNotFound,
        AssetNoTerminals,
        AssetNoActiveTerminals,
        AssetNoActiveTerminalsMessaging,
        AssetMultipleTerminals,
        AssetTerminalNotFound,
        TerminalNoLocationDateFound,
        WrongDataFormat,
        DuplicateStatus
    }
}
