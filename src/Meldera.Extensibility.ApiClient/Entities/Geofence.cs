/*
 * Describes a named geofence in a division, with line and fill colours, visibility flags, created
 * and updated times, and its shape.
 */
using System;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class Geofence
    {
        public long Id { get; set; }
        public long DivisionId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime Created { get; set; }
        public DateTime Updated { get; set; }
        public string LineColor { get; set; }
        public string FillColor { get; set; }
        public Boolean Visible { get; set; }
        public Boolean AvailableToChildDivisions { get; set; }
        /// <summary>
        /// The shape is kept as a string in GeographyData.WellKnownText. This reference stays null
        /// until it is assigned.
        /// </summary>
        public GeographyData GeographyData { get; set; }
    }
}
