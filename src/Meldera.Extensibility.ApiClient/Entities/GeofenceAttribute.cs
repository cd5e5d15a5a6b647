/*
 * An Attribute tied to one geofence through GeofenceId.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class GeofenceAttribute : Attribute
    {
        public long GeofenceId { get; set; }
    }
}
