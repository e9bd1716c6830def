/*
 * Contract for a scrollable view that reports its vertical offset, scrolls to a given y, and
 * accepts a scroll callback and a touch-interception view group.
 */
using Android.Views;
using MeltaVo.Droid.Source.Controls.DynamicRecycler.Callbacks;

namespace MeltaVo.Droid.Source.Controls.DynamicRecycler
{
    public interface IScrollabe
    {
        void SetScrollViewCallback(IObservableScrollviewCallback callback);
        void ScrollVerticallyTo(int y);
        int CurrentScrollY { get; }
        void SetTouchInterceptionViewGroup(ViewGroup viewGroup);
    }
}
