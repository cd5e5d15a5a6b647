/*
 * A named map point in a division, placed by Latitude and Longitude, with an icon URL and lists of
 * actions and details.
 */
using System;
using System.Collections.Generic;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class MapItem
    {
        public long Id { get; set; }
        public long DivisionId { get; set; }
        public String Name { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string IconUrl { get; set; }
        /// <summary>
        /// No constructor creates these lists, so both stay null until they are assigned, unlike
        /// those in ExtraDatas.
        /// </summary>
        public List<MapItemAction> MapItemActions { get; set; }
        public List<MapItemDetail> MapItemDetails { get; set; }
    }
}
