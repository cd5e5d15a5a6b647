namespace Meldera.Extensibility.ApiClient.Entities.Messages.Responses
{
    /// <summary>
    /// The answer to a request that gets a blob by id.
    /// </summary>
    public class GetBlobResponse
    {
        /// <summary>
        /// The blob found, or null.
        /// </summary>
        public Blob Blob { get; set; }
    }
}
