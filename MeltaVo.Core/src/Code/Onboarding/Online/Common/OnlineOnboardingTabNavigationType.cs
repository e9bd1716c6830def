/*
 * Navigation targets for the online onboarding tabs; none carry Display descriptions.
 */
namespace MeltaVo.Core.Code.Onboarding.Online.Common
{
    public enum OnlineOnboardingTabNavigationType
    {
        PreviousStep,
        NextStep,
        Finish,
        FinishWithWarning,
        BackToHome,
        Contact
    }
}
