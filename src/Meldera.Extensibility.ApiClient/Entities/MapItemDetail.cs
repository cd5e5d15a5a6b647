/*
 * Holds one named detail of a map item as a name, a type string and a value string.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class MapItemDetail
    {
        public string Name { get; set; }

        public string Type { get; set; }

        public string Value { get; set; }
    }
}
