/*
 * Holds a vacancy search and its search result as two JSON strings for navigation.
 */
using MeltaVo.Core.Factories;

namespace MeltaVo.Core.Code.Vacancies.VacanciesRefinedSearch
{
    public class VacanciesRefinedSearchNavigationParameter
    {
        public string VacancySearchResultAsJson { get; set; }
        public string VacancySearchAsJson { get; set; }
    }
}
