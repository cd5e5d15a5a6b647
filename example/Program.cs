// Creates an asset on a Meldera server, lists the assets, posts a status for the asset and reads its latest status.
// Usage: dotnet run --project example -- <server address> <client id> <client secret>
using Meldera.Extensibility.ApiClient;
using Meldera.Extensibility.ApiClient.Entities;

var address = args[0];
var client = new MelderaApiClient(MelderaClientType.PrivateClient, args[1], args[2],
    new MelderaApiServerDescription(address, address))
{
    RelaxSslRequirements = true
};

var token = (await client.GetAccessTokenAsync()).AccessToken;

var asset = await client.CreateAssetAsync(new Asset { Name = "Truck 42" }, token);
Console.WriteLine($"Created asset {asset.Id}: {asset.Name}");

var assets = await client.GetAssetsAsync(null, token);
Console.WriteLine($"Assets: {string.Join(", ", assets.Select(a => a.Id + " " + a.Name))}");

await client.PostStatusAsync(token, new Status { AssetId = asset.Id, Latitude = 45.42, Longitude = -75.69, Speed = 60, CreatedOn = DateTime.UtcNow });
var status = await client.GetStatusLatestAsync(asset.Id, null, token);
Console.WriteLine($"Latest status of asset {asset.Id}: {status.Id} at {status.Latitude}, {status.Longitude}, {status.Speed} km/h, {status.CreatedOn:u}");
