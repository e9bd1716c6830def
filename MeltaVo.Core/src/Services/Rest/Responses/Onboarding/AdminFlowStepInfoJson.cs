/*
 * An admin flow step: the shared step fields plus step name and error strings.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class AdminFlowStepInfoJson : OnlineFlowStepInfoJson
    {
        public string adminFlowStep { get; set; }
        public string adminFlowStepError { get; set; }
    }
}
