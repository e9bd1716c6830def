/*
 * Vacancy search facets: each facet has a code, a label and a list of values, and each value has
 * its own code and label.
 */
namespace MeltaVo.Core.Services.Rest.Model.Vacancy
{
    public class SearchFacetJson
    {
        public string? code { get; set; }
        public string? label { get; set; }
        public List<SearchFacetValueJson>? values { get; set; }
    }

    public class SearchFacetValueJson
    {
        public string? code { get; set; }
        /// <summary>
        /// Maps the JSON property "value" onto label, so the wire name differs from the C# name.
        /// </summary>
        [JsonProperty(PropertyName = "value")]
        public string? label { get; set; }
    }
}
