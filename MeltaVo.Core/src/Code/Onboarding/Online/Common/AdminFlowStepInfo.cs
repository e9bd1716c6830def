/*
 * Adds the admin step identifier and its error to the shared step status flags.
 */
namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public class AdminFlowStepInfo : OnlineFlowStepInfo
{
    public AdminFlowStep Step { get; set; }

    public AdminFlowStepError Error { get; set; }
}
