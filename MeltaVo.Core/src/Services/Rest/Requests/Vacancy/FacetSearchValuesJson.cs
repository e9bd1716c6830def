/*
 * A facet code plus its selected value codes; valueCodes is a field that starts as an empty list.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Requests.Vacancy {
    public class FacetSearchValuesJson {
        public string facetCode { get; set; }
        public List<string> valueCodes = new List<string>();
    }
}
