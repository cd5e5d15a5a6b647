/*
 * Holds an hours value at a UTC date, with a terminal id that may be null.
 */
using System;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class VirtualHourmeterData
    {
        public DateTime UtcDate { get; set; }

        public long? TerminalId { get; set; }

        public double Hours { get; set; }
    }
}
