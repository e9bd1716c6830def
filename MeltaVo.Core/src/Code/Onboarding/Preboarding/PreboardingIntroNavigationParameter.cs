/*
 * Carries onboarding process info, serialized as JSON, to the preboarding steps screen.
 */
namespace MeltaVo.Core.Code.Onboarding.Preboarding
{
    public class PreboardingIntroNavigationParameter
    {
        public string OnboardingInfoAsJson { get; set; }
    }
}
