namespace Meldera.Extensibility.ApiClient
{
    /// <summary>
    /// Keeps the access token between requests for automatic tokens management; the client's caller implements it.
    /// </summary>
    public interface ITokensStorage
    {
        /// <summary>
        /// The stored token, or null when there is none.
        /// </summary>
        MelderaAccessToken GetToken();

        /// <summary>
        /// Stores a token in place of the previous one.
        /// </summary>
        void SaveToken(MelderaAccessToken token);
    }
}
