namespace Meldera.Extensibility.ApiClient.Entities.Messages.Responses
{
    /// <summary>
    /// The answer to a request that gets a map item by id.
    /// </summary>
    public class GetMapItemByIdResponse
    {
        /// <summary>
        /// The map item found, or null.
        /// </summary>
        public MapItem MapItem { get; set; }
    }
}
