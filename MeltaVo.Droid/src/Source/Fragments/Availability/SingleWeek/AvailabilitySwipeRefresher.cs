/*
 * Pull-to-refresh layout that judges whether its content can still scroll up from an assigned
 * ScrollView's offset, not from its direct child.
 */
using Android.Content;
using Android.Util;
using AndroidX.SwipeRefreshLayout.Widget;
using Android.Widget;

namespace MeltaVo.Droid.Source.Fragments.Availability.SingleWeek
{
    public class AvailabilitySwipeRefresher : SwipeRefreshLayout
    {
        public AvailabilitySwipeRefresher(Context context) : base(context) { }

        public AvailabilitySwipeRefresher(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ScrollView ScrollingView { get; set; }

        public override bool CanChildScrollUp()
        {
            // Any nonzero offset counts as scrollable, so refresh starts only at the top; with no
            // ScrollingView set the content counts as being at the top.
            return (ScrollingView?.ScrollY ?? 0) != 0;
        }
    }
}
