namespace Meldera.Extensibility.ApiClient.Entities.Messages
{
    /// <summary>
    /// The body of a request that creates a map item in a division.
    /// </summary>
    public class CreateMapItemMessage : ChangeMapItemMessage
    {
        /// <summary>
        /// Only creation names the division; a change message never carries it.
        /// </summary>
        public long DivisionId { get; set; }
    }
}
