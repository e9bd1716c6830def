/*
 * Adds the identification step identifier and its error to the shared step status flags.
 */
namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public class IdentificationFlowStepInfo : OnlineFlowStepInfo
{
    public IdentificationFlowError Error { get; set; }

    public IdentificationFlowStep Step { get; set; }
}
