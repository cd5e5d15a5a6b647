/*
 * An Attribute tied to one division through DivisionId.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class DivisionAttribute : Attribute
    {
        public long DivisionId { get; set; }
    }
}
