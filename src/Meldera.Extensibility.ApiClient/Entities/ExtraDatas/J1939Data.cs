/*
 * Holds one J1939 item: a required SpnNumber, plus SpnFloatValue, SpnState, SpnStateName and
 * FmiNumber, any of which may be absent, and a Type string.
 */
using System;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class J1939Data : ExtraDataItem
    {
        public Int32 SpnNumber { get; set; }
        public FloatValue SpnFloatValue { get; set; }
        public string SpnStateName { get; set; }
        public Int32? SpnState { get; set; }
        public Int32? FmiNumber { get; set; }
        public string Type { get; set; }
    }
}
