namespace Meldera.Extensibility.ApiClient
{
    /// <summary>
    /// The address of an API request: a path relative to the resource server's "api/" and its query parameters.
    /// </summary>
    internal class ApiUriBuilder
    {
        /// <summary>
        /// A relative path; SendAsync passes it and QueryParams to ApiRequest unchanged.
        /// </summary>
        public string Path { get; set; }

        public ApiQueryParams QueryParams { get; set; }
    }
}
