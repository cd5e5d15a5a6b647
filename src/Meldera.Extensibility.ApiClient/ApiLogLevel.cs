namespace Meldera.Extensibility.ApiClient
{
    /// <summary>
    /// The level of a message that the client logs.
    /// </summary>
    public enum ApiLogLevel
    {
        /// <summary>
        /// The only level defined, so every logged message carries it.
        /// </summary>
        Info
    }
}
