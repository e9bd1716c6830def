/*
 * Extends BaseResponse with a list of JobApplicationJson entries; VacancyCanApplyResponse uses the
 * same type for previousMotivations.
 */
using System.Collections.Generic;
using MeltaVo.Core.Services.Rest.Model.Vacancy;

namespace MeltaVo.Core.Services.Rest.Responses.Vacancy
{
    public class VacancyApplicationsResponse : BaseResponse
    {
        public List<MeltaVo.Core.Services.Rest.Model.Vacancy.JobApplicationJson> applications { get; set; }

        public VacancyApplicationsResponse()
        {
        }
    }
}
