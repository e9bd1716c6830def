/*
 * Extends BaseResponse with one VacancyItemJson from the Model.Vacancy namespace, null until set.
 */
using MeltaVo.Core.Services.Rest.Model.Vacancy;

namespace MeltaVo.Core.Services.Rest.Responses.Vacancy
{
    public class VacancyGetResponse : BaseResponse
    {
        public MeltaVo.Core.Services.Rest.Model.Vacancy.VacancyItemJson vacancy { get; set; }

        public VacancyGetResponse()
        {
        }
    }
}
