/*
 * MvvmCross messenger message that tells the onboarding tabs how to navigate, carrying a
 * navigation type plus the Type to go back to and the Type to open.
 */
using System;
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public class OnlineOnboardingTabNavigationMessage : MvxMessage
{
    public OnlineOnboardingTabNavigationMessage(object sender) : base(sender)
    {
    }

    public OnlineOnboardingTabNavigationType NavigationType { get; set; }

    public Type PreviousStepToNavigateTo { get; set; }

    public Type NavigateToType { get; set; }
}
