/*
 * Holds one extra parameter keyed by UniqueCode, carrying a StringValue, an OptionKey or a
 * FloatValue, with a Type string.
 */
using System;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class MelderaExtraParamData : ExtraDataItem
    {
        public string UniqueCode { get; set; }
        public string StringValue { get; set; }
        public string OptionKey { get; set; }
        public FloatValue FloatValue { get; set; }
        public string Type { get; set; }
    }
}
