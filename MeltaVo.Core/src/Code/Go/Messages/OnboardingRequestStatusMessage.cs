/*
 * Carries three onboarding status flags from a sender to messenger subscribers; each flag is set
 * once in the constructor and has a private setter.
 */
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Code.Go.Messages;

namespace MeltaVo.Core.Code.Go.Messages
{
    public class OnboardingRequestStatusMessage : MvxMessage
    {
        public bool IsOnboardingNeeded { get; private set; }

        public bool IsOnboardingRequested { get; private set; }

        public bool IsOnboardingInProgress { get; private set; }

        /// <summary>
        /// Arguments map one-to-one onto the properties, in declaration order.
        /// </summary>
        public OnboardingRequestStatusMessage(object sender, bool isOnboardingNeeded, bool isOnboardingRequested, bool isOnboardingInProgress) : base(sender)
        {
            IsOnboardingNeeded = isOnboardingNeeded;
            IsOnboardingRequested = isOnboardingRequested;
            IsOnboardingInProgress = isOnboardingInProgress;
        }

    }
}
