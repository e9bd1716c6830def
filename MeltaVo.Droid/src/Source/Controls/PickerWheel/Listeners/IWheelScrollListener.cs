/*
 * Listener told when a wheel starts and when it finishes scrolling.
 */
namespace MeltaVo.Droid.Source.Controls.PickerWheel.Listeners
{
    public interface IWheelScrollListener
    {
        void OnScrollingStarted(BaseWheel wheel);
        void OnScrollingFinished(BaseWheel wheel);
    }
}
