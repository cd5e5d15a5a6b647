using System;

namespace Meldera.Extensibility.ApiClient.Internals
{
    /// <summary>
    /// Measures how long an operation takes.
    /// </summary>
    public interface IClientStopwatch
    {
        /// <summary>
        /// Starts measuring anew.
        /// </summary>
        void Restart();

        /// <summary>
        /// The time since the last restart, or null before the first.
        /// </summary>
        TimeSpan? Elapsed { get; }
    }
}
