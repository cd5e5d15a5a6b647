namespace Meldera.Extensibility.ApiClient.Entities.Messages.Responses
{
    /// <summary>
    /// The answer to a request that gets driver attributes.
    /// </summary>
    public class GetDriverAttributesResponse
    {
        /// <summary>
        /// The attributes of drivers.
        /// </summary>
        public DriverAttribute[] Attributes { get; set; }
    }
}
