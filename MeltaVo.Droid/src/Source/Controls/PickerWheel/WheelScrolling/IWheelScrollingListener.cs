/*
 * Low-level scroller callbacks for scroll distance, touch and touch-up, start, finish and justify
 * steps.
 */
namespace MeltaVo.Droid.Source.Controls.PickerWheel.WheelScrolling
{
    public interface IWheelScrollingListener
    {
        void OnScroll(int distance);
        void OnTouch();
        void OnTouchUp();
        void OnStarted();
        void OnFinished();
        void OnJustify();
    }
}
