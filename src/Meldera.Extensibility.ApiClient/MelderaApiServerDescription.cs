using System;

namespace Meldera.Extensibility.ApiClient
{
    /// <summary>
    /// The addresses of the Meldera servers that a client talks to: the resource (REST API) server and the OAuth2 server.
    /// </summary>
    public class MelderaApiServerDescription
    {
        /// <summary>
        /// Describes the servers at the given addresses, e.g. "https://api.meldera.com/".
        /// </summary>
        public MelderaApiServerDescription(string resourceServer, string oAuth2Server)
        {
            // Whitespace-only addresses are rejected, not just null or empty ones.
            if (string.IsNullOrWhiteSpace(resourceServer)) throw new ArgumentException("Resource server is empty", nameof(resourceServer));
            if (string.IsNullOrWhiteSpace(oAuth2Server)) throw new ArgumentException("OAuth2 server is empty", nameof(oAuth2Server));

            // new Uri throws UriFormatException unless the address is absolute.
            ResourceServerUri = new Uri(resourceServer);
            OAuth2Server = oAuth2Server.TrimEnd('/');
        }

        /// <summary>
        /// The production Meldera servers.
        /// </summary>
        public static MelderaApiServerDescription GetDefault()
        {
            return new MelderaApiServerDescription("https://api.meldera.com/", "https://auth.meldera.com");
        }

        /// <summary>
        /// The resource server; the API lies under its "api/" path.
        /// </summary>
        public Uri ResourceServerUri { get; }

        /// <summary>
        /// The OAuth2 server's address, without a trailing slash.
        /// </summary>
        public string OAuth2Server { get; }

        /// <summary>
        /// The token address of the OAuth2 server.
        /// </summary>
        public Uri AccessTokenEndpoint
        {
            // A new Uri is built on every get.
            get { return new Uri(OAuth2Server + "/oauth2/token"); }
        }

        /// <summary>
        /// The address where a user authorizes an external application.
        /// </summary>
        public Uri AuthorizeEndpoint
        {
            get { return new Uri(OAuth2Server + "/oauth2/authorize"); }
        }
    }
}
