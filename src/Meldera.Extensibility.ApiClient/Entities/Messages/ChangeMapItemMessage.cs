using System.Collections.Generic;

namespace Meldera.Extensibility.ApiClient.Entities.Messages
{
    /// <summary>
    /// The body of a request that changes a map item.
    /// </summary>
    public class ChangeMapItemMessage
    {
        public string Name { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string IconUrl { get; set; }
        /// <summary>
        /// Both lists hold the map item's own instances, because MessagesExtensions copies
        /// references, not contents.
        /// </summary>
        public List<MapItemAction> MapItemActions { get; set; }
        public List<MapItemDetail> MapItemDetails { get; set; }
    }
}
