/*
 * The online process: a status string, the identification and admin flow details, and the selected
 * bank, each as its own object.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class OnlineProcessInfoJson
    {
        public string onlineProcessInfoStatus { get; set; }
        public IdentificationFlowInfoJson identificationFlowInfo { get; set; }
        public AdminFlowInfoJson adminFlowInfo { get; set; }
        public PreboardingBankJson selectedBank { get; set; }
    }
}
