using System.Net;
using System.Net.Sockets;
using System.Web;
using Meldera.Stubs;

namespace Meldera.Extensibility.ApiClient.Tests
{
    /// <summary>
    /// The stand-in Meldera server that the tests run against, started once on a free 127.0.0.1 port, and clients joined to it.
    /// </summary>
    internal static class StandIn
    {
        public const string ClientId = "test-client";
        public const string ClientSecret = "test-secret";

        /// <summary>
        /// Lazy starts the server only once, on first use of Address, and every test shares it.
        /// Lazy's default mode is thread-safe, so tests running in parallel still start a single
        /// server.
        /// </summary>
        private static readonly Lazy<string> LazyAddress = new Lazy<string>(() =>
        {
            var address = FreeAddress();
            new MelderaServer(address, ClientId, ClientSecret).Start();
            return address;
        });

        public static string Address => LazyAddress.Value;

        private static string FreeAddress()
        {
            // Port 0 lets the system pick a free port. The listener is stopped again so the server
            // can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            listener.Stop();
            return address;
        }

        /// <summary>
        /// Starts a server on a free 127.0.0.1 port that answers each request with the next status, and no body.
        /// </summary>
        public static string StartEmptyAnswers(params int[] statuses)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(FreeAddress());
            listener.Start();
            // Answers exactly statuses.Length requests in order, then closes the listener.
            Task.Run(async () =>
            {
                foreach (var status in statuses)
                {
                    var context = await listener.GetContextAsync();
                    context.Response.StatusCode = status;
                    context.Response.Close();
                }
                listener.Close();
            });
            return listener.Prefixes.Single();
        }

        public static MelderaApiClient NewClient(MelderaClientType clientType = MelderaClientType.PrivateClient)
        {
            return new MelderaApiClient(clientType, ClientId, ClientSecret, new MelderaApiServerDescription(Address, Address))
            {
                RelaxSslRequirements = true
            };
        }

        public static async Task<(MelderaApiClient Client, string Token)> SignInAsync()
        {
            var client = NewClient();
            var token = await client.GetAccessTokenAsync();
            return (client, token.AccessToken);
        }

        /// <summary>
        /// Signs a user in to an external application: follows its authorization address and trades the code for a token.
        /// </summary>
        public static async Task<MelderaAccessToken> AuthorizeAsync(MelderaApiClient external)
        {
            // The callback carries its own query string and is passed unchanged to both steps.
            const string callback = "http://localhost/callback?app=fleet&lang=en";
            // Redirects are not followed, so the Location header carrying code and state can be
            // read.
            using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            var authorizationUrl = external.GetUserAuthorizationUrl(callback, "state-1");
            var redirect = HttpUtility.ParseQueryString((await http.GetAsync(authorizationUrl)).Headers.Location.Query);
            if (redirect["state"] != "state-1")
                throw new InvalidOperationException("The authorization address lost the request state");

            return await external.GetAccessTokenByAuthorizationCodeAsync(redirect["code"], callback);
        }

        /// <summary>
        /// Stores an entity that no client method creates, as the server's other users would.
        /// </summary>
        public static async Task<T> SeedAsync<T>(MelderaApiClient client, string token, string path, T entity)
        {
            return SimpleJson.DeserializeObject<T>(await client.PostAsync(token, Address + "api/" + path, (object)entity));
        }

        /// <summary>
        /// Calls from a single-threaded context whose thread then blocks on the call, as a UI thread does; work posted
        /// back to that context never runs. Tells whether the call completed all the same.
        /// </summary>
        public static bool CompletesWhileTheCallerBlocks(Func<Task> call)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new BlockedContext());
            try
            {
                // Wait blocks this thread the way a UI thread would. The 10-second limit turns a
                // deadlock into false instead of a hung test.
                return call().Wait(TimeSpan.FromSeconds(10));
            }
            finally
            {
                // Restored even when the call throws, so later code on this thread keeps its own
                // context.
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private sealed class BlockedContext : SynchronizationContext
        {
            /// <summary>
            /// Callbacks are dropped, so a continuation that resumes on the captured context never
            /// runs.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
            }
        }

        /// <summary>
        /// Token is public so tests can age the stored token or seed it directly.
        /// </summary>
        public sealed class MemoryTokensStorage : ITokensStorage
        {
            public MelderaAccessToken Token { get; set; }

            public MelderaAccessToken GetToken() => Token;

            public void SaveToken(MelderaAccessToken token) => Token = token;
        }
    }
}
