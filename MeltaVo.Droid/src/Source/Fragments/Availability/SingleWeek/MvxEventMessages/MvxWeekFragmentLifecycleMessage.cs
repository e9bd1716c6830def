/*
 * Messenger message carrying a week fragment lifecycle event type and the fragment it happened in.
 */
namespace MeltaVo.Droid.Source.Fragments.Availability.SingleWeek.MvxEventMessages
{
    public class MvxWeekFragmentLifecycleMessage : MvxAvailabilityWeekFragmentMessage
    {
        public MvxWeekFragmentLifecycleMessage(object sender, AvailabilityWeekFragment fragment, WeekFragmentLifeCycleEvent eventType) : base(sender, fragment)
        {
            Event = eventType;
        }

        public WeekFragmentLifeCycleEvent Event { get; private set; }
    }
}
