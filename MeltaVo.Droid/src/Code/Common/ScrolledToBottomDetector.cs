/*
 * RecyclerView scroll listener that calls Action after each scroll with vertical movement once
 * CanScrollVertically(0) reports no further scrolling. Action must be set beforehand.
 */
using System;
using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Code.Common
{
	// Scrolled To Bottom Detector
	public class ScrolledToBottomDetector : RecyclerView.OnScrollListener
	{
        public Action Action;

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);

            // The dy check ignores the zero-movement callback RecyclerView sends after layout;
            // Action fires on every qualifying scroll, not just once.
            if (!recyclerView.CanScrollVertically(0) && dy != 0)
            {
                Action.Invoke();
            }
        }
    }
}
