/*
 * Payload-free message the schedule tab bar publishes as its back command closes it.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Code.Schedule.ScheduleTabBar
{
    public class ScheduleUpdateCardMessage : MvxMessage
    {
        public ScheduleUpdateCardMessage(object sender) 
            : base(sender)
        {
        }
    }
}
