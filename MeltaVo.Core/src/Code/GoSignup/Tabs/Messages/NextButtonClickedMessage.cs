/*
 * Messenger payload announcing a Next press, tagged with the tab type it targets so each
 * subscribed tab can ignore the others.
 */
using System;
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Code.GoSignup.Tabs.Messages
{
    public class NextButtonClickedMessage : MvxMessage
    {
        public Type ForTabType { get; private set; }

        public NextButtonClickedMessage(object sender, Type forTabType) : base(sender)
        {
            ForTabType = forTabType;
        }
    }
}
