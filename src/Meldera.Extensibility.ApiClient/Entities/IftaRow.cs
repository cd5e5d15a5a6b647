/*
 * Holds one IFTA report row: a dated trip from Origin to Destination with odometer readings,
 * distance and fuel totals, and a per-province breakdown.
 */
using System;
using System.Collections.Generic;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class IftaRow
    {
        public DateTime Date { get; set; }
        public string Origin { get; set; }
        public string Destination { get; set; }
        public double? StartOdometer { get; set; }
        public double? EndOdometer { get; set; }
        public double Total { get; set; }
        public double TotalOffRoad { get; set; }
        /// <summary>
        /// Fuel totals are nullable but distance totals are not, so a row or province can have
        /// distances with no fuel figures.
        /// </summary>
        public double? TotalFuel {get;set;}
	    public double? TotalFuelOffRoad {get;set;}
	    public IftaRowProvinces Provinces { get; set; }
    }

    public class IftaRowProvince
    {
        public string Province { get; set; }
        public double Total { get; set; }
        public double TotalOffRoad { get; set; }
        public double? TotalFuel { get; set; }
        public double? TotalFuelOffRoad { get; set; }
    }

    /// <summary>
    /// Subclass of List&lt;IftaRowProvince&gt; with no members of its own, which gives the province
    /// list a named type.
    /// </summary>
    public class IftaRowProvinces : List<IftaRowProvince>{}
}
