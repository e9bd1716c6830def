/*
 * Extends BaseResponse with two flags that read false when missing or null, and an optional
 * application date parsed by CustomDateConverter; since appliedOn is nullable, it stays null
 * rather than DateTime.MinValue when absent.
 */
using System;
using Newtonsoft.Json;
using MeltaVo.Core.Services.Rest.Converters;

namespace MeltaVo.Core.Services.Rest.Responses.Vacancy
{
    public class VacancyApplyOptionsResponse : BaseResponse
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool canApplyDirectly { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool hasApplied { get; set; }
        [JsonConverter(typeof(CustomDateConverter))]
        public DateTime? appliedOn { get; set; }

        public VacancyApplyOptionsResponse()
        {
        }
    }
}
