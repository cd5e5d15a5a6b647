// A plain stand-in for the Meldera servers (the REST API and its OAuth2 token server), for the tests, the example and
// every run here; it is not the real Meldera server. It keeps what is posted in memory and answers what is asked.
// Start: dotnet run --project stubs/MelderaServer -- [address] [client id] [client secret]

namespace Meldera.Stubs
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var address = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
            var clientId = args.Length > 1 ? args[1] : "meldera-client";
            var clientSecret = args.Length > 2 ? args[2] : "meldera-secret";

            using (var server = new MelderaServer(address, clientId, clientSecret))
            {
                server.Start();
                Console.WriteLine("Meldera stand-in server listening on " + address);
                Console.WriteLine("client id: " + clientId);
                Console.WriteLine("client secret: " + clientSecret);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
