/*
 * Describes a division: an optional parent id, its name and creation time, the default map
 * latitude, longitude and zoom, default speed, volume and distance units, geocoding system names,
 * timezone and type. ShowChildDivisionsData is a flag that concerns data from child divisions.
 */
using System;
using System.Collections.Generic;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class Division
    {
        public long Id { get; set; }
        public long? ParentDivisionId { get; set; }
        public string Name { get; set; }
        public DateTime CreatedOn { get; set; }
        public double DefaultLatitude { get; set; }
        public double DefaultLongitude { get; set; }
        public bool ShowChildDivisionsData { get; set; }
        public List<string> GeocodingSystemNames { get; set; }
        public short DefaultZoom { get; set; }
        public string DefaultSpeedUnits { get; set; }
        public string DefaultVolumeUnits { get; set; }
        public string DefaultDistanceUnits { get; set; }
        public string Timezone { get; set; }
        public string Type { get; set; }
    }
}
