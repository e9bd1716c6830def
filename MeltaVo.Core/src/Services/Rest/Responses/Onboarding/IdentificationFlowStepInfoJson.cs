/*
 * An identification flow step: the shared step fields plus step name and error.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class IdentificationFlowStepInfoJson : OnlineFlowStepInfoJson
    {
        public string identificationFlowError { get; set; }
        public string identificationFlowStep { get; set; }
    }
}
