/*
 * Carries a type and a message as two plain strings, with no behavior of its own.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class NotFound
    {
        public string Type { get; set; }

        public string Message { get; set; }
    }
}
