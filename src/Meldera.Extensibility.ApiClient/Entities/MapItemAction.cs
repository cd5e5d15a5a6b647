/*
 * Plain data holder for a named action on a map item: a target URL, an HTTP method and body,
 * optional basic-auth credentials, and two flags, IsRestCall and IsInput.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class MapItemAction
    {
        public string Name { get; set; }

        public string ActionUrl { get; set; }

        public string HttpMethod { get; set; }

        public string HttpBody { get; set; }

        public string BasicAuthUserName { get; set; }

        public string BasicAuthPassword { get; set; }

        public bool IsRestCall { get; set; }

        public bool IsInput { get; set; }
    }
}
