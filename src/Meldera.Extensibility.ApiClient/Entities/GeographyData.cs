/*
 * Wraps one shape string, kept in WellKnownText.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class GeographyData
    {
        public string WellKnownText { get; set; }
    }
}
