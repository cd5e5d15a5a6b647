/*
 * Describes one reported status of a terminal: its position, address parts, motion, odometer and
 * hourmeter readings, sensor lists, extra data, fuel and an optional driver. Nullable members hold
 * no value when a reading is absent, while Id, TerminalId and CreatedOn default to 0 or
 * DateTime.MinValue when left unset.
 */
using System;
using System.Collections.Generic;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class Status
    {
        public long Id { get; set; }

        public long? AssetId { get; set; }

        /// <summary>
        /// TerminalId is a plain long, while the Terminal reference below is separate and may stay
        /// null even when the id is set.
        /// </summary>
        public long TerminalId { get; set; }

        public Terminal Terminal { get; set; }

        public double? Latitude { get; set; }

        public double? Longitude { get; set; }

        public string Address { get; set; }

        public string City { get; set; }

        public string Zip { get; set; }

        public string State { get; set; }

        public string Country { get; set; }

        public double? Speed { get; set; }

        public int? Heading { get; set; }

        public string Road { get; set; }

        public bool? OnRoad { get; set; }

        public double? Odometer { get; set; }

        /// <summary>
        /// Odometer is read together with OdometerUnits; OdometerMeters is a separate field, and
        /// nothing here derives one from the other.
        /// </summary>
        public string OdometerUnits { get; set; }

        public double? OdometerMeters { get; set; }

        public double? Hourmeter { get; set; }

        public string MessageCode { get; set; }

        public List<AnalogSensorData> AnalogSensorDatas { get; set; }

        public List<DigitalSensorData> DigitalSensorDatas { get; set; }

        public ExtraDatas ExtraDatas { get; set; }

        public DateTime CreatedOn { get; set; }

        public VolumeValue Fuel { get; set; }

        public long? DriverId { get; set; }
    }
}
