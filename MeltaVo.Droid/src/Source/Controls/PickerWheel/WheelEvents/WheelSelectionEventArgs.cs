using System;

namespace MeltaVo.Droid.Source.Controls.PickerWheel.WheelEvents
{
    /// <summary>
    /// The selected item index of a wheel changed from OldValue to NewValue.
    /// </summary>
    public class WheelSelectionEventArgs : EventArgs
    {
        public WheelSelectionEventArgs(BaseWheel wheelView, int oldValue, int newValue)
        {
            WheelView = wheelView;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public BaseWheel WheelView { get; }

        public int OldValue { get; }

        public int NewValue { get; }
    }
}
