/*
 * Extends BaseResponse with a single directApplyResult string, null until set.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Vacancy
{
    public class VacancyDirectApplyResponse : BaseResponse
    {
        public string directApplyResult { get; set; }

        public VacancyDirectApplyResponse()
        {
        }
    }
}
