/*
 * Admin flow address update that wraps an address object from the onboarding responses.
 */
using MeltaVo.Core.Services.Rest.Responses.Onboarding;

namespace MeltaVo.Core.Services.Rest.Requests.Onboarding
{
    public class AdminFlowUpdateAddressRequest
    {
        public AdminAddressJson? address { get; set; }
    }
}
