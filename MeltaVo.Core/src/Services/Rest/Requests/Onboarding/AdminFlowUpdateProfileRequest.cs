/*
 * Admin flow profile update that wraps a profile object from the onboarding responses.
 */
using MeltaVo.Core.Services.Rest.Responses.Onboarding;

namespace MeltaVo.Core.Services.Rest.Requests.Onboarding
{
    public class AdminFlowUpdateProfileRequest
    {
        public AdminUpdateProfileJson? profile { get; set; }
    }
}
