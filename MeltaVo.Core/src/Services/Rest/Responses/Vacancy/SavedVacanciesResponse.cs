/*
 * Extends BaseResponse with a list of VacancyItemJson items from the Model.Vacancy namespace, null
 * when absent.
 */
using System.Collections.Generic;
using MeltaVo.Core.Services.Rest.Model.Vacancy;

namespace MeltaVo.Core.Services.Rest.Responses.Vacancy
{
    public class SavedVacanciesResponse : BaseResponse
    {
        public List<MeltaVo.Core.Services.Rest.Model.Vacancy.VacancyItemJson> items { get; set; }

        public SavedVacanciesResponse()
        {
        }
    }
}
