/*
 * Reports whether an onboarding process is active; a JSON null reads as false.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class HasActiveOnboardingProcessResponse : BaseResponse
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool hasActiveOnboardingProcess { get; set; }
    }
}
