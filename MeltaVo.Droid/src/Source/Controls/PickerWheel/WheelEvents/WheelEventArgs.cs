using System;

namespace MeltaVo.Droid.Source.Controls.PickerWheel.WheelEvents
{
    /// <summary>
    /// Scroll start or finish of a wheel.
    /// </summary>
    public class WheelEventArgs : EventArgs
    {
        public WheelEventArgs(BaseWheel wheelView)
        {
            WheelView = wheelView;
        }

        public BaseWheel WheelView { get; }
    }
}
