namespace Meldera.Extensibility.ApiClient
{
    /// <summary>
    /// Timing details of an API answer.
    /// </summary>
    public class PerformanceInfo
    {
    }
}
