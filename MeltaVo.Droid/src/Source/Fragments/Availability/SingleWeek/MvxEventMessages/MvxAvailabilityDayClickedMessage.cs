/*
 * Messenger message announcing that a day was clicked in an availability week fragment, carrying
 * both the sending fragment and the clicked day.
 */
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Model.Entities.Availability;

namespace MeltaVo.Droid.Source.Fragments.Availability.SingleWeek.MvxEventMessages
{
    public class MvxAvailabilityDayClickedMessage : MvxAvailabilityWeekFragmentMessage
    {

        public MvxAvailabilityDayClickedMessage(object sender, AvailabilityWeekFragment fragment, AvailabilityDay day) : base(sender, fragment)
        {
            ClickedDay = day;
        }

        public AvailabilityDay ClickedDay { get; private set; }
    }
}
