namespace Meldera.Extensibility.ApiClient.Entities.Messages
{
    /// <summary>
    /// The body of a request that assigns an attribute of a definition to an entity.
    /// </summary>
    public class CreateAttributeMessage : ChangeAttributeMessage
    {
        /// <summary>
        /// Only creation names the definition; a change message never carries it.
        /// </summary>
        public long DefinitionId { get; set; }
    }
}
