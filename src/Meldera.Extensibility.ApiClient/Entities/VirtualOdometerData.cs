/*
 * Holds an odometer value in meters at a UTC date, with a terminal id that may be null.
 */
using System;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class VirtualOdometerData
    {
        public DateTime UtcDate { get; set; }

        public long? TerminalId { get; set; }

        public double OdometerMeters { get; set; }
    }
}
