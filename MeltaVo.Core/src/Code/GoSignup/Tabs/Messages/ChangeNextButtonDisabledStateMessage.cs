/*
 * Messenger payload telling listeners whether the signup flow's Next button should be disabled;
 * tabs publish it whenever their input validity changes.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Code.GoSignup.Tabs.Messages
{
    public class ChangeNextButtonDisabledStateMessage : MvxMessage
    {
        public bool IsNextButtonDisabled { get; private set; }

        public ChangeNextButtonDisabledStateMessage(object sender, bool isNextButtonDisabled) : base(sender)
        {
            IsNextButtonDisabled = isNextButtonDisabled;
        }
    }
}
