/*
 * Describes an asset: its id and division, name, optional timestamps, fuel figures, notes and
 * content ids, plus the ids of the asset groups it belongs to.
 */
using System;
using System.Collections.Generic;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class Asset
    {
        /// <summary>
        /// Starting AssetGroupIds as an empty list means a newly built Asset can take ids at once
        /// without a null check; the public setter can still replace it with null.
        /// </summary>
        public Asset()
        {
            AssetGroupIds = new List<long>();
        }

        public long Id { get; set; }
        public long DivisionId { get; set; }
        public string Name { get; set; }
        public DateTime? CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public double? FuelConsumption { get; set; }
        public double? FuelCost { get; set; }
        public string Notes { get; set; }
        public long? IconImageContentId { get; set; }
        public long? ImageContentId { get; set; }

        public List<long> AssetGroupIds { get; set; }
    }
}
