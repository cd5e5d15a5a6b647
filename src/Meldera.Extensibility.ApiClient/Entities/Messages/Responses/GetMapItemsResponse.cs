namespace Meldera.Extensibility.ApiClient.Entities.Messages.Responses
{
    /// <summary>
    /// The answer to a request that gets map items.
    /// </summary>
    public class GetMapItemsResponse
    {
        /// <summary>
        /// The map items found.
        /// </summary>
        public MapItem[] MapItems { get; set; }
    }
}
