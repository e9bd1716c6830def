namespace MeltaVo.Core.Code.Go.Common
{
    /// <summary>
    /// Base structure for the results of the onboarding/registration checks.
    /// </summary>
    public class BaseStatusResult
    {
        #region Public Properties

        /// <summary>
        /// Flag that indicates if the user needs to onboard
        /// </summary>
        public bool NeedsOnboarding { get; set; }

        /// <summary>
        /// When NeedsOnboarding is true, contains the reason for the onboarding
        /// </summary>
        public OnboardingRequestType OnboardingRequest { get; set; }

        /// <summary>
        /// When NeedsOnboarding is true, contains the type of onboarding
        /// </summary>
        public OnboardingType OnboardingType { get; set; }

        #endregion
    }
}
