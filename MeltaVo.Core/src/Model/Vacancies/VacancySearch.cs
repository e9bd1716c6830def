/*
 * Criteria for a vacancy search: from and size values, text, city, radius, hour range and facet
 * filters, along with a result count and an invalid-city flag.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Model.Vacancies
{
    public class VacancySearch
    {
        public int From { get; set; }
        public int Size { get; set; }
        public string Text { get; set; }
        public string City { get; set; }
        /// <summary>
        /// FacetValues starts as an empty list, so filters can be added without first creating it.
        /// </summary>
        public List<FacetSearchValues> FacetValues = new List<FacetSearchValues>();
        public int Radius { get; set; }
        public int MinHours { get; set; }
        public int MaxHours { get; set; }
        public int ResultsCount { get; set; }
        public bool IsInvalidCity { get; set; }
    }
}
