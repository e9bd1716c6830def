/*
 * Carries the new expanded state of the availability options dropdown, published whenever a week
 * title click toggles it.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Droid.Source.Fragments.Availability
{
    public class MvxDropdownStateChangedMessage : MvxMessage
    {
        public MvxDropdownStateChangedMessage(object sender, bool expanded) : base(sender)
        {
            ChangedToExpanded = expanded;
        }

        public bool ChangedToExpanded { get; private set; }
    }
}
