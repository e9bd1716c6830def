/*
 * Tells apart the identification and administration online flows.
 */
namespace MeltaVo.Core.Code.Onboarding.Online.Overview
{
    public enum OnlineFlowType
    {
        IdentificationFlow,
        AdministrationFlow
    }
}
