using System;

namespace MeltaVo.Droid.Source.Controls.PickerWheel.WheelEvents
{
    /// <summary>
    /// A click on the item at ItemIndex of a wheel.
    /// </summary>
    public class WheelItemEventArgs : EventArgs
    {
        public WheelItemEventArgs(BaseWheel wheelView, int itemIndex)
        {
            WheelView = wheelView;
            ItemIndex = itemIndex;
        }

        public BaseWheel WheelView { get; }

        public int ItemIndex { get; }
    }
}
