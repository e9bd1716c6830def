/*
 * Admin flow bank update that wraps a bank object from the onboarding responses.
 */
using MeltaVo.Core.Services.Rest.Responses.Onboarding;

namespace MeltaVo.Core.Services.Rest.Requests.Onboarding
{
    public class AdminFlowUpdateBankRequest
    {
        public AdminBankJson? bank { get; set; }
    }
}
