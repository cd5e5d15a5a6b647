namespace Meldera.Extensibility.ApiClient.Entities.Messages.Responses
{
    /// <summary>
    /// The answer to a request that gets blobs.
    /// </summary>
    public class GetBlobsResponse
    {
        /// <summary>
        /// The blobs found.
        /// </summary>
        public Blob[] Blobs { get; set; }
    }
}
