/*
 * One list attribute value, with its Id, its Value text and an Order number.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class ListAttributeValue
    {
		public long Id { get; set; }
		public string Value { get; set; }
		public long Order { get; set; }
    }
}
