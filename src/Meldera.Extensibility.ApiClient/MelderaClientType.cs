namespace Meldera.Extensibility.ApiClient
{
    /// <summary>
    /// The kind of application that uses the client; it decides how access tokens are obtained.
    /// </summary>
    public enum MelderaClientType
    {
        /// <summary>A third-party application: tokens come from the user's authorization code and are refreshed.</summary>
        External,

        /// <summary>A private machine-to-machine client: tokens come from the client credentials.</summary>
        PrivateClient,

        /// <summary>A web plugin: tokens come from the client credentials, for one division.</summary>
        WebPlugin
    }
}
