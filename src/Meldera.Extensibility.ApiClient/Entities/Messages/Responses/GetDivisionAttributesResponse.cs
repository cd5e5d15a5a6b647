namespace Meldera.Extensibility.ApiClient.Entities.Messages.Responses
{
    /// <summary>
    /// The answer to a request that gets the attributes of a division.
    /// </summary>
    public class GetDivisionAttributesResponse
    {
        /// <summary>
        /// The attributes of a division.
        /// </summary>
        public DivisionAttribute[] Attributes { get; set; }
    }
}
