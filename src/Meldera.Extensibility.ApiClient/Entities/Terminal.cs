/*
 * Describes a terminal tied to an asset by its type, serial number, last update time and Primary
 * and Active flags. No member is nullable, so unset values read as 0, false or DateTime.MinValue.
 */
using System;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class Terminal
    {
        public long Id { get; set; }

        public long AssetId { get; set; }

        public string TerminalType { get; set; }

        public string SerialNumber { get; set; }

        public DateTime UpdatedOn { get; set; }

        public bool Primary { get; set; }

        public bool Active { get; set; }
    }
}
