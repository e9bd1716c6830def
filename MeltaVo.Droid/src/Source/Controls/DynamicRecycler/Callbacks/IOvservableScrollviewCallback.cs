/*
 * Callback contract for scroll position, touch down, and touch up or cancel, with a three-state
 * enum passed on release.
 */
namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.Callbacks
{
    public interface IObservableScrollviewCallback
    {
        void OnScrollStateChanged(int scrollY, bool firstScroll, bool isDragging);
        void OnDownMotionEvent();
        void OnUpOrCancelMotionEvent(ObservableScrollStates state);
    }

    public enum ObservableScrollStates
    {
        Stop, 
        Up, 
        Down
    }
}
