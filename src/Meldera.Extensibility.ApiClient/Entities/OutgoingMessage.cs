/*
 * Extends MessageBase with the target terminal id, a nullable sending terminal id and a status
 * string.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class OutgoingMessage : MessageBase
    {
        public long TerminalId { get; set; }

        public long? FromTerminalId { get; set; }

        public string MessageStatus { get; set; }
    }
}
