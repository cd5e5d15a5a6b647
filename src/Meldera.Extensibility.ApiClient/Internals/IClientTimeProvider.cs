using System;

namespace Meldera.Extensibility.ApiClient.Internals
{
    /// <summary>
    /// Tells the current time in UTC.
    /// </summary>
    public interface IClientTimeProvider
    {
        /// <summary>
        /// The current time in UTC.
        /// </summary>
        DateTime UtcNow { get; }
    }
}
