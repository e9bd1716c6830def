/*
 * Enumerates the snap targets for linear smooth scrolling: top, bottom or any.
 */
namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.Smoothscrolling.Linear
{
    public enum SmoothScrollSnapType
    {
        SnapToTop,
        SnapToBottom,
        SnapAny
    }
}
