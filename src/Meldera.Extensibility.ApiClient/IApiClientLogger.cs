namespace Meldera.Extensibility.ApiClient
{
    /// <summary>
    /// Receives the messages that the client logs about its requests.
    /// </summary>
    public interface IApiClientLogger
    {
        /// <summary>
        /// Logs one message.
        /// </summary>
        void Log(string text, ApiLogLevel level);
    }
}
