/*
 * Converts RecyclerView scroll callbacks into Scrolled events with deltas, accumulated positions,
 * the last scroll state and a direction. The first OnScrolled after creation or after
 * ScrollPortChanged is skipped, so it neither moves the positions nor raises an event.
 */
using System;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Source.Widgets.AutoSizingHeaderWidget.ScrollListeners
{
    public class RecyclerViewScrollListener : RecyclerView.OnScrollListener, IScrollPublishingScrollListener
    {
        public event EventHandler<ScrollStateEventArgs> Scrolled;

        private bool mInitialized = false;
        /// <summary>
        /// Positions are sums of the deltas received since creation; ScrollPortChanged does not
        /// reset them.
        /// </summary>
        private int mVerticalPosition = 0;
        private int mHorizontalPosition = 0;
        private ScrollState mScrollState = ScrollState.Idle;

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            if (!mInitialized)
            {
                mInitialized = true;
                return;
            }
            mHorizontalPosition += dx;
            mVerticalPosition += dy;

            var direction = ScrollDirection.None;
            // Vertical movement wins over horizontal. A positive dy is Down and a negative dy is
            // Up; dx is used only when dy is 0.
            if (dy != 0)
                direction = dy >= 0 ? ScrollDirection.Down : ScrollDirection.Up;
            else if(dx != 0)
                direction = dx >= 0 ? ScrollDirection.Right : ScrollDirection.Left;
            RaiseScrolled(dx, dy, direction);
        }

        private void RaiseScrolled(int xChanges, int yChanges, ScrollDirection direction)
        {
            ScrollStateEventArgs args = new ScrollStateEventArgs(yChanges, xChanges, mHorizontalPosition,
                mVerticalPosition,
                mScrollState, direction);
            Scrolled?.Invoke(this, args);
        }

        public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
        {
            // The integer state is cast directly, so RecyclerView's numeric state values become
            // ScrollState values.
            mScrollState = (ScrollState) newState;
            // Raised with zero deltas and no direction, so consumers see the state change without
            // any movement.
            RaiseScrolled(0,0, ScrollDirection.None);
        }

        public void ScrollPortChanged()
        {
            mInitialized = false;
        }
    }
}
