/*
 * Extends BaseResponse with a type string, a label, a list of VacancyItemJson items and a hasMore
 * flag; a JSON null for hasMore is skipped, leaving it false.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MeltaVo.Core.Services.Rest.Model.Vacancy;

namespace MeltaVo.Core.Services.Rest.Responses.Vacancy
{
    public class VacancyPersonalizedResponse : BaseResponse
    {
        public string personalizedVacancyType { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool hasMore { get; set; }
        public string label { get; set; }
        public List<MeltaVo.Core.Services.Rest.Model.Vacancy.VacancyItemJson> items { get; set; }

        public VacancyPersonalizedResponse()
        {
        }
    }
}
