/*
 * Carries a tab-navigation request over the MvvmCross messenger: the kind of move, plus an
 * optional target view-model type that can be set after construction.
 */
using System;
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Code.GoSignup.Tabs.Messages
{
    public class TabNavigationMessage : MvxMessage
    {
        public GoSignupTabNavigationType NavigationType { get; private set; }
        public Type NavigateToType { get; set; }

        public TabNavigationMessage(object sender, GoSignupTabNavigationType navigationType) : base(sender)
        {
            NavigationType = navigationType;
        }
    }
}
