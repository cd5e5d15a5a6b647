namespace Meldera.Extensibility.ApiClient
{
    /// <summary>
    /// Receives the text of every answer that the client reads.
    /// </summary>
    public interface IResponseDataLogger
    {
        /// <summary>
        /// Logs the text of one answer.
        /// </summary>
        void LogResponseData(string data);
    }
}
