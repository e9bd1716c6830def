/*
 * Lbv update body with a taxReduction flag, whose JSON null is skipped on reading, and a
 * non-nullable start date handled by CustomDateTimeConverter that is DateTime.MinValue when unset.
 */
using MeltaVo.Core.Services.Rest.Converters;

namespace MeltaVo.Core.Services.Rest.Requests.Onboarding
{
    public class LbvUpdateRequest
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool taxReduction { get; set; }

        [JsonConverter(typeof(CustomDateTimeConverter))]
        public DateTime taxReductionStartDate { get; set; }
    }
}
