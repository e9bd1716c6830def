/*
 * One facet code paired with the value codes chosen for it.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Model.Vacancies
{
    public class FacetSearchValues
    {
        public string FacetCode { get; set; }
        public List<string> ValueCodes = new List<string>();
    }
}
