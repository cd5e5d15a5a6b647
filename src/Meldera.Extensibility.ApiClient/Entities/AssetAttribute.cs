/*
 * An Attribute tied to one asset through AssetId.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class AssetAttribute : Attribute
    {
        public long AssetId { get; set; }
    }
}
