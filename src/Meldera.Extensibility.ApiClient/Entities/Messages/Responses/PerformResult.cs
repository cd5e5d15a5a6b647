namespace Meldera.Extensibility.ApiClient.Entities.Messages.Responses
{
    /// <summary>
    /// The answer to a request that creates or changes an entity.
    /// </summary>
    public class PerformResult<T>
    {
        /// <summary>
        /// The entity as the server stored it.
        /// </summary>
        public T Result { get; set; }
    }
}
