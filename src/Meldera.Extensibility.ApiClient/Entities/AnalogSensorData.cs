/*
 * One analog sensor's reading, keeping the raw SensorValue and the RecalculatedValue side by side
 * with a Units string.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class AnalogSensorData
    {
        public short Sensor { get; set; }
        public string Name { get; set; }
        public double SensorValue { get; set; }
        public double RecalculatedValue { get; set; }
        public string Units { get; set; }
    }
}
