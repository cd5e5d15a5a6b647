/*
 * Holds the outcome of one API call: a failure flag, an optional HTTP status with its description
 * text, the raw response body as a string, and a PerformanceInfo object.
 */
using System.Diagnostics;
using System.Net;

namespace Meldera.Extensibility.ApiClient
{
    /// <summary>
    /// The debugger shows each response as its status code and description, so both are visible
    /// without expanding the object.
    /// </summary>
    [DebuggerDisplay("{StatusCode} - {StatusCodeDescription}")]
    public class ApiResponse
    {
        public bool IsFailure { get; set; }
        public HttpStatusCode? StatusCode { get; set; }
        public string StatusCodeDescription { get; set; }
        public string ResponseData { get; set; }
        public PerformanceInfo PerformanceInfo { get; set; } 
    }
}
