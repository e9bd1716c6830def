/*
 * Two offline choices: the offline process or contact.
 */
namespace MeltaVo.Core.Code.Onboarding.Preboarding
{
    public enum OnboardingOfflineProcessType
    {
        OfflineProcess,
        Contact
    }
}
