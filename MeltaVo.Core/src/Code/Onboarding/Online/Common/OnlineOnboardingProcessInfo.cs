/*
 * Top-level onboarding state, holding the overall status plus the identification flow details and
 * the admin flow details.
 */
namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public class OnlineOnboardingProcessInfo
{
    public OnlineOnboardingProcessStatus Status { get; set; }

    public IdentificationFlowInfo IdentificationFlow { get; set; }

    public AdminFlowInfo AdminFlow { get; set; }
}
