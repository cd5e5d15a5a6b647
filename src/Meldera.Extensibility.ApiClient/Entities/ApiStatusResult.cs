/*
 * Holds an error code and message from the API and turns the code text into an ApiErrorCodes
 * value.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class ApiStatusResult
    {
        public string ErrorCode { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Computed again from ErrorCode on every read rather than stored, so it always follows the
        /// current string.
        /// </summary>
        public ApiErrorCodes ErrorCodeEnum { get { return GetErrorCodeEnum(ErrorCode); } }

        /// <summary>
        /// Matching is exact and case-sensitive: "AssetNotFound" gives AssetNotFound, but
        /// "assetnotfound", an unlisted code or a null ErrorCode all reach the default branch and
        /// give Unknown. Every new enum member also needs a case added here, or it will read back
        /// as Unknown.
        /// </summary>
        private ApiErrorCodes GetErrorCodeEnum(string errorCode)
        {
            switch (errorCode)
            {
                case "NoError":
                    return ApiErrorCodes.NoError;
                case "Unknown":
                    return ApiErrorCodes.Unknown;
                case "AssetNotFound":
                    return ApiErrorCodes.AssetNotFound;
                case "AssetNoTerminals":
                    return ApiErrorCodes.AssetNoTerminals;
                case "AssetNoActiveTerminals":
                    return ApiErrorCodes.AssetNoActiveTerminals;
                case "AssetNoActiveTerminalsMessaging":
                    return ApiErrorCodes.AssetNoActiveTerminalsMessaging;
                case "AssetMultipleTerminals":
                    return ApiErrorCodes.AssetMultipleTerminals;
                case "AssetTerminalNotFound":
                    return ApiErrorCodes.AssetTerminalNotFound;
                case "TerminalNoLocationDateFound":
                    return ApiErrorCodes.TerminalNoLocationDateFound;
                case "WrongDataFormat":
                    return ApiErrorCodes.WrongDataFormat;
                case "DuplicateStatus":
                    return ApiErrorCodes.DuplicateStatus;
                default:
                    return ApiErrorCodes.Unknown;
            }
        }
    }
}
