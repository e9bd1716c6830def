/*
 * Vacancy search facets request, carrying only the language type.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Vacancy
{
    public class SearchFacetsRequest
    {
        public string? languageType { get; set; }
    }
}
