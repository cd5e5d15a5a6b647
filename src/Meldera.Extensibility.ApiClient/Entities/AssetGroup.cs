/*
 * An asset group's id, name, owning division and optional icon content id.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class AssetGroup
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public long DivisionId { get; set; }
        public long? IconContentId { get; set; }
    }
}
