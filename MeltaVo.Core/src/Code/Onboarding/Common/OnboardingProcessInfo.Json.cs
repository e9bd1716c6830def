/*
 * Reports, for each onboarding flow, whether it is enabled and how far it has come, as delivered
 * by GetOnboardingInfoAsync.
 */
using Newtonsoft.Json;
using MeltaVo.Core.Code.Onboarding.Online.Common;

namespace MeltaVo.Core.Code.Onboarding.Common
{
    public partial class OnboardingProcessInfo
    {
        [JsonProperty("onboardingProcessEnabled")]
        public bool OnboardingProcessEnabled { get; set; }

        [JsonProperty("onlineFlowEnabled")]
        public bool OnlineFlowEnabled { get; set; }

        /// <summary>
        /// Whole-flow states use OnlineOnboardingProcessStatus; the step fields use FlowStepStatus,
        /// which calls its in-progress member Pending and adds Unknown.
        /// </summary>
        [JsonProperty("onlineFlowStatus")]
        public OnlineOnboardingProcessStatus OnlineFlowStatus { get; set; }

        [JsonProperty("identityDocumentStepStatus")]
        public FlowStepStatus IdentityDocumentStepStatus { get; set; }

        [JsonProperty("administrationStepStatus")]
        public FlowStepStatus AdministrationStepStatus { get; set; }

        [JsonProperty("offlineFlowEnabled")]
        public bool OfflineFlowEnabled { get; set; }

        /// <summary>
        /// The offline flow reuses the same OnlineOnboardingProcessStatus enum as the online flow.
        /// </summary>
        [JsonProperty("offlineFlowStatus")]
        public OnlineOnboardingProcessStatus OfflineFlowStatus { get; set; }

        [JsonProperty("contactStepStatus")]
        public FlowStepStatus ContactStepStatus { get; set; }
    }
}
