/*
 * Fields shared by admin and identification flow steps: a status string and active and
 * interactable flags, each false when the JSON holds null.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class OnlineFlowStepInfoJson
    {
        public string flowStepStatus { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool active { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool interactable { get; set; }
    }
}
