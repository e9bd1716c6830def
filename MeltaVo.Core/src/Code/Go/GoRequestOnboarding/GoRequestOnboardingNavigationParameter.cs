using MeltaVo.Core.Code.Go.Common;

namespace MeltaVo.Core.Code.Go.GoRequestOnboarding
{
    /// <summary>
    /// The job for which the onboarding is requested.
    /// </summary>
    public class GoRequestOnboardingNavigationParameter
    {
        public GoJob GoJob { get; set; }
    }
}
