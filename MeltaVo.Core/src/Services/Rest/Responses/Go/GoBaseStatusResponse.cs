/*
 * Base reply that reports whether onboarding is needed, with request and type strings; a JSON null
 * leaves needsOnboarding false.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class GoBaseStatusResponse : BaseResponse
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool needsOnboarding { get; set; }
        public string onboardingRequest { get; set; }
        public string onboardingType { get; set; }
    }
}
