/*
 * Groups extra data items by kind into four typed lists. The constructor creates each list empty.
 */
using System.Collections.Generic;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class ExtraDatas
    {
        public List<MelderaExtraParamData> ExtraParams { get; set; }
        public List<Obd2DtcData> Obd2Dtc { get; set; }
        public List<Obd2PidData> Obd2Pid { get; set; }
        public List<J1939Data> J1939 { get; set; }

        /// <summary>
        /// Because every list starts empty, callers can Add to or enumerate a list without a null
        /// check. A setter can still replace a list with null.
        /// </summary>
        public ExtraDatas()
        {
            ExtraParams = new List<MelderaExtraParamData>();
            Obd2Dtc = new List<Obd2DtcData>();
            Obd2Pid = new List<Obd2PidData>();
            J1939 = new List<J1939Data>();
        }
    }
}
