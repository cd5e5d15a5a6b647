/*
 * An Attribute tied to one driver through DriverId.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class DriverAttribute : Attribute
    {
        public long DriverId { get; set; }
    }
}
