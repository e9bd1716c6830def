/*
 * JSON reply for a step: status fills FlowStepStatus and errorCode fills the Error property.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public class AdminFlowStepResponse
    {
        [JsonProperty("status")]
        public FlowStepStatus FlowStepStatus { get; set; }
        [JsonProperty("errorCode")]
        public AdminFlowStepError Error { get; set; }
    }
}
