/*
 * Extra data item that carries a single DtcCode string.
 */
namespace Meldera.Extensibility.ApiClient.Entities
{
    public class Obd2DtcData : ExtraDataItem
    {
        public string DtcCode { get; set; }
    }
}
