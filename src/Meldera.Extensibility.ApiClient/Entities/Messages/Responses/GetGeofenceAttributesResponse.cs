namespace Meldera.Extensibility.ApiClient.Entities.Messages.Responses
{
    /// <summary>
    /// The answer to a request that gets geofence attributes.
    /// </summary>
    public class GetGeofenceAttributesResponse
    {
        /// <summary>
        /// The attributes of geofences.
        /// </summary>
        public GeofenceAttribute[] Attributes { get; set; }
    }
}
