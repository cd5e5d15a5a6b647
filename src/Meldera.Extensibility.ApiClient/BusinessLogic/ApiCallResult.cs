namespace Meldera.Extensibility.ApiClient.BusinessLogic
{
    /// <summary>
    /// The result of an API call.
    /// </summary>
    internal class ApiCallResult<T>
    {
        /// <summary>
        /// The parsed answer; null (or an empty array) when nothing was found.
        /// </summary>
        public T Data { get; set; }
    }
}
