/*
 * Event data holding the new screenshot setting, set in the constructor and read-only afterwards.
 */
using System;

namespace MeltaVo.Droid.Source.Broadcasts.SettingChanges.ScreenshotSettingChange
{
    public class ScreenshotSettingChangeBroadcastedEventArgs : EventArgs
    {
        public bool ChangedToEnabled { get; private set; }

        public ScreenshotSettingChangeBroadcastedEventArgs(bool changedToEnabled)
        {
            ChangedToEnabled = changedToEnabled;
        }
    }
}
