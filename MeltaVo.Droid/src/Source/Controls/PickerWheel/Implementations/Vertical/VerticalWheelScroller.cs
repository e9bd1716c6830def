using Android.Content;
using Android.Views;
using MeltaVo.Droid.Source.Controls.PickerWheel.WheelScrolling;

namespace MeltaVo.Droid.Source.Controls.PickerWheel.Implementations.Vertical
{
    /// <summary>
    /// Scroller of a vertical wheel: touch positions are read along the vertical axis.
    /// </summary>
    public class VerticalWheelScroller : BaseWheelScroller
    {
        public VerticalWheelScroller(Context context, IWheelScrollingListener listener) : base(context, listener)
        {
        }

        protected override float GetMotionEventPosition(MotionEvent motionEvent) => motionEvent.GetY();
    }
}
