namespace Meldera.Extensibility.ApiClient.Entities.Messages
{
    /// <summary>
    /// The body of a request that changes an attribute's value.
    /// </summary>
    public class ChangeAttributeMessage
    {
        /// <summary>
        /// Sent alone on a change; creation adds the definition id.
        /// </summary>
        public string Value { get; set; }
    }
}
