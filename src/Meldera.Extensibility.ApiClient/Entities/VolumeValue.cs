/*
 * Holds a volume with its units string and a separate liters field; nothing here converts between
 * them.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class VolumeValue
    {
        public double Value { get; set; }

        public string Units { get; set; }

        public double ValueInLiters { get; set; }
    }
}
