/*
 * Lone worker check-in that adds an optional DurationSeconds to the base fields.
 */
using System;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class CheckInData : LoneWorkerData
    {
		public Int32? DurationSeconds { get; set; }
    }
}
