/*
 * Numeric reading that holds a RawValue, a separate optional Value and a Units label.
 */
using System;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class FloatValue
    {
        public Double RawValue { get; set; }
        public Double? Value { get; set; }
        public string Units { get; set; }

        public FloatValue()
        {
        }

        /// <summary>
        /// This sets only RawValue, so Value and Units stay null until they are assigned.
        /// </summary>
        public FloatValue(Double rawValue)
        {
            RawValue = rawValue;
        }
    }
}
