/*
 * Common base for messenger messages from an availability week fragment, recording which fragment
 * the message concerns alongside the sender.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Droid.Source.Fragments.Availability.SingleWeek.MvxEventMessages
{
    public abstract class MvxAvailabilityWeekFragmentMessage : MvxMessage
    {
        protected MvxAvailabilityWeekFragmentMessage(object sender, AvailabilityWeekFragment fragment) : base(sender)
        {
            Fragment = fragment;
        }

        public AvailabilityWeekFragment Fragment { get; protected set; }
    }
}
