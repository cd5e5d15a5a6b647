/*
 * Names an alert type and its icon id; ToString returns Name, so lists and debuggers show the
 * name.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class AlertType
    {
        public string Name { get; set; }
        public long IconId { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
