namespace Meldera.Extensibility.ApiClient
{
    /// <summary>
    /// The HTTP methods of the requests that carry a body.
    /// </summary>
    public enum RequestMethod
    {
        /// <summary>
        /// Values follow declaration order: Delete 0, Post 1, Put 2. Inserting a member shifts
        /// later values.
        /// </summary>
        Delete,
        Post,
        Put
    }
}
