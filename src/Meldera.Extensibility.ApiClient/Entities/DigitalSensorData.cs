/*
 * One digital sensor's reading as a boolean Value, with its number, name and two state strings.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class DigitalSensorData
    {
        public short Sensor { get; set; }
        public string Name { get; set; }
        public bool Value { get; set; }
        public string State0 { get; set; }
        public string State1 { get; set; }
    }
}
