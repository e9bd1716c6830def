/*
 * Paged vacancy search: start is written as the JSON property "from" next to size. It also carries
 * free text, a city with a radius, an hours range and selected facet values. Integer fields that
 * are not set are sent as 0.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Vacancy
{
    public class VacancySearchRequest
    {
        [JsonProperty(PropertyName = "from")]
        public int start { get; set; }
        public int size { get; set; }
        public string? text { get; set; }
        public string? city { get; set; }
        public int radius { get; set; }
        public int minHours { get; set; }
        public int maxHours { get; set; }
        public List<Model.Vacancy.FacetSearchValuesJson>? facetValues { get; set; }
    }
}
