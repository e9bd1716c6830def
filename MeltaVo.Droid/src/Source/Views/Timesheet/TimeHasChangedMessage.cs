/*
 * An MvvmCross messenger message with no payload beyond its sender.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Droid.Source.Views.Timesheet
{
    public class TimeHasChangedMessage : MvxMessage
    {
        public TimeHasChangedMessage(object sender) : base(sender)
        {
        }
    }
}
