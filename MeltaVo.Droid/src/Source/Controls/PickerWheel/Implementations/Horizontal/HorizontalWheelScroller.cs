using Android.Content;
using Android.Views;
using MeltaVo.Droid.Source.Controls.PickerWheel.WheelScrolling;

namespace MeltaVo.Droid.Source.Controls.PickerWheel.Implementations.Horizontal
{
    /// <summary>
    /// Scroller of a horizontal wheel: touch positions are read along the horizontal axis.
    /// </summary>
    public class HorizontalWheelScroller : BaseWheelScroller
    {
        public HorizontalWheelScroller(Context context, IWheelScrollingListener listener) : base(context, listener)
        {
        }

        protected override float GetMotionEventPosition(MotionEvent motionEvent) => motionEvent.GetX();
    }
}
