/*
 * Holds a driver group's Id and Name plus the DivisionId it belongs to.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class DriverGroup
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public long DivisionId { get; set; }
    }
}
