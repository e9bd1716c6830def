/*
 * Admin flow update body that wraps the onboarding responses' AdminSroiJson object.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Onboarding
{
    public class AdminFlowUpdateSroiRequest
    {
        public Responses.Onboarding.AdminSroiJson? sroi { get; set; }
    }
}
