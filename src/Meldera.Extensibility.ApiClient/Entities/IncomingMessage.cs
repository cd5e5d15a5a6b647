/*
 * MessageBase holds the fields shared by messages: id, text, creation time, asset and optional
 * driver. IncomingMessage adds a Terminal and a Status.
 */
using System;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class MessageBase
    {
        public long Id { get; set; }
        public string Message { get; set; }
        public DateTime CreatedOn { get; set; }
        public long AssetId { get; set; }
        /// <summary>
        /// This is null when no driver is linked to the message.
        /// </summary>
        public long? DriverId { get; set; }
    }

    public class IncomingMessage : MessageBase
    {
        public Terminal Terminal { get; set; }
        public Status Status { get; set; }
    }
}
