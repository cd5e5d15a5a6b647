/*
 * Base for lone worker events: a UTC time plus an optional terminal id and position.
 */
using System;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class LoneWorkerData
    {
		public Int64? TerminalId { get; set; }
		public DateTime UtcDate { get; set; }
		public Double? Latitude { get; set; }
		public Double? Longitude { get; set; }
    }
}
