/*
 * Messenger message reporting which week-fragment option was clicked, together with the fragment
 * it came from.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Droid.Source.Fragments.Availability.SingleWeek.MvxEventMessages
{
    public class MvxAvailabilityWeekOptionClicked : MvxAvailabilityWeekFragmentMessage
    {
        public MvxAvailabilityWeekOptionClicked(object sender, AvailabilityWeekFragment fragment, WeekFragmentOption option) : base(sender, fragment)
        {
            ClickedOption = option;
        }

        public WeekFragmentOption ClickedOption { get; private set; }
    }
}
