/*
 * Pairs one facet code with the value codes chosen for it, as used in the vacancy search request's
 * facet values.
 */
namespace MeltaVo.Core.Services.Rest.Model.Vacancy
{
    public class FacetSearchValuesJson
    {
        public string? facetCode { get; set; }
        /// <summary>
        /// Public field that starts as an empty list, so it is never null unless reassigned.
        /// </summary>
        public List<string> valueCodes = new List<string>();
    }
}
