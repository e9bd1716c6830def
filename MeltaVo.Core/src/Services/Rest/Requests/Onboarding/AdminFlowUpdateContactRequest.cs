/*
 * Admin flow contact update that wraps a contact object from the onboarding responses.
 */
using MeltaVo.Core.Services.Rest.Responses.Onboarding;

namespace MeltaVo.Core.Services.Rest.Requests.Onboarding
{
    public class AdminFlowUpdateContactRequest
    {
        public AdminContactJson? contact { get; set; }
    }
}
