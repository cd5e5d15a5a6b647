/*
 * Wraps a privilege name, and ToString returns Name as is, so a null Name prints as null.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class Privilege
    {
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
