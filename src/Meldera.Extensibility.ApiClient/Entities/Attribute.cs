/*
 * Base name and value pair for custom attributes, with Value kept as a string.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class Attribute
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public long DefinitionId { get; set; }
        public string ValueType { get; set; }
    }
}
