/*
 * Extends BaseResponse with an apply URL, two lists of return URLs for detail and overview, and a
 * URL pattern string; each starts null.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Vacancy
{
    public class VacancyApplyUrlResponse : BaseResponse
    {
        public string applyUrl { get; set; }
        public List<string> returnDetailUrls { get; set; }
        public List<string> returnOverviewUrls { get; set; }
        public string openOtherVacancyDetailUrlPattern { get; set; }

        public VacancyApplyUrlResponse()
        {
        }
    }
}
