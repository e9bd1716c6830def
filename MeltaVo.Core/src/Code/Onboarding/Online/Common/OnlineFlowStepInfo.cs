/*
 * Step status plus active and interactable flags, shared by admin steps and identification steps.
 */
namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public class OnlineFlowStepInfo
{
    public FlowStepStatus Status { get; set; }

    public bool Active { get; set; }

    public bool Interactable { get; set; }
}
