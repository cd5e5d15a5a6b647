/*
 * Extra data item pairing a PidCode and a 16-bit PidParamNo with a FloatValue reading.
 */
using System;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class Obd2PidData : ExtraDataItem
    {
        public Int32 PidCode { get; set; }
        public Int16 PidParamNo { get; set; }
        public FloatValue FloatValue { get; set; }
    }
}
