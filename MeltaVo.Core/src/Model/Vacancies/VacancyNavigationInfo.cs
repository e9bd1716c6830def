namespace MeltaVo.Core.Model.Vacancies
{
    /// <summary>
    /// /Applicant/Recruitment/rest/vacancies/
    /// </summary>
    public class VacancyNavigationInfo
    {
        /// <summary>
        /// The SearchResult.FacetResults.VacancyLocation contains informationabout the relevant cities.
        /// When a facetresult exists for city or postalcode then this one must be chosen for new searchrequests.
        /// </summary>
        public VacancySearchResult SearchResult { get; set; }
        /// <summary>
        /// The request that produced SearchResult, kept so a follow-up search can reuse it with the
        /// city from the facet results.
        /// </summary>
        public VacancySearch SearchRequest { get; set; }
    }
}
