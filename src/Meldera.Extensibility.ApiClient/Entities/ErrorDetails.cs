namespace Meldera.Extensibility.ApiClient.Entities
{
    /// <summary>
    /// The error entity of a failed API answer, carried by <see cref="ClientException"/>.
    /// </summary>
    public class ErrorDetails
    {
    }
}
