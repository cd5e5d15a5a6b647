/*
 * Holds one driver log entry, tying a driver, terminal and asset to a Timestamp and an optional
 * status.
 */
using System;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class DriverLog
    {
        public long Id { get; set; }
        public long DriverID { get; set; }
        public Driver Driver { get; set; }
        public long TerminalId { get; set; }
        public long AssetID { get; set; }
        /// <summary>
        /// This is nullable, so an entry may have no status id. StatusID and the Status object are
        /// separate properties, and nothing here keeps them in step; the same holds for DriverID
        /// and Driver.
        /// </summary>
        public long? StatusID { get; set; }
        public DateTime Timestamp { get; set; }
        public string DriverStatus { get; set; }
        public Status Status { get; set; }
    }
}
