/*
 * Describes one alert from the API with its message, creation time, name and priority flag.
 */
using System;
using System.Collections.Generic;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class Alert
    {
        public long Id { get; set; }
        public string Message { get; set; }
        public DateTime CreatedOn { get; set; }
        public bool HighPriority { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// The status is carried twice, as the plain Status string and as this Status object, and
        /// the asset likewise as AssetName and as a full Asset; nothing here keeps each pair in
        /// step.
        /// </summary>
        public Status StatusObject { get; set; }
        public string AssetName { get; set; }
        public Asset Asset { get; set; }
        public Driver Driver { get; set; }
        public List<AlertType> AlertTypes { get; set; }
    }
}
