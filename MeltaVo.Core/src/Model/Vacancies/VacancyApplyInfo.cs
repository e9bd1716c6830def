/*
 * Holds the apply URL, lists of return URLs and a URL pattern for opening another vacancy.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Model.Vacancies
{
    public class VacancyApplyInfo
    {
        public string VacancyApplyUrl { get; set; }
        public List<string> ReturnToVacancyDetailUrls { get; set; }
        public List<string> ReturnToVacanciesOverviewUrls { get; set; }
        public string OpenOtherVacancyDetailUrlPattern { get; set; }
    }
}
