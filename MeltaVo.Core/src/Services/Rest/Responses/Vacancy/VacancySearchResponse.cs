/*
 * Extends BaseResponse with an int total and a list of VacancyItemJson items; a JSON null total is
 * skipped, so it reads 0.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MeltaVo.Core.Services.Rest.Model.Vacancy;

namespace MeltaVo.Core.Services.Rest.Responses.Vacancy
{
    public class VacancySearchResponse : BaseResponse
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int total { get; set; }
        public List<MeltaVo.Core.Services.Rest.Model.Vacancy.VacancyItemJson> items { get; set; }

        public VacancySearchResponse()
        {
        }
    }
}
