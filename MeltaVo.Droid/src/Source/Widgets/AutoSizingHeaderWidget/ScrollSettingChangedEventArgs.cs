/*
 * Event data saying whether a scroll setting was switched on (true) or off (false).
 */
using System;

namespace MeltaVo.Droid.Source.Widgets.AutoSizingHeaderWidget
{
    public class ScrollSettingChangedEventArgs: EventArgs
    {
        public bool ChangedToEnabled { get; private set; }

        public ScrollSettingChangedEventArgs(bool changedToEnabled)
        {
            ChangedToEnabled = changedToEnabled;
        }
    }
}
