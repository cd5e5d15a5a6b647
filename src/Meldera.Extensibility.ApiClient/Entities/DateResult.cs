/*
 * Wraps a single DateTime returned by the API.
 */
using System;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class DateResult
    {
        public DateTime DateTime { get; set; }
    }
}
