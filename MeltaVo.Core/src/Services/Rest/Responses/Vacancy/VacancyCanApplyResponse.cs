/*
 * Extends BaseResponse with a canApplyResult string, an email, a first name, a phone number, and
 * earlier JobApplicationJson entries as previousMotivations; each member starts null until set.
 */
using System.Collections.Generic;
using MeltaVo.Core.Services.Rest.Model.Vacancy;

namespace MeltaVo.Core.Services.Rest.Responses.Vacancy
{
    public class VacancyCanApplyResponse : BaseResponse
    {
        public string canApplyResult { get; set; }
        public string email { get; set; }
        public string firstname { get; set; }
        public string phoneNumber { get; set; }
        public List<MeltaVo.Core.Services.Rest.Model.Vacancy.JobApplicationJson> previousMotivations { get; set; }

        public VacancyCanApplyResponse()
        {
        }
    }
}
