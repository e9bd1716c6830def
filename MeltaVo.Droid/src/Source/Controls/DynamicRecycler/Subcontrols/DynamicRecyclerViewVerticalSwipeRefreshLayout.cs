/*
 * Swipe-to-refresh container that stops intercepting a gesture once it has moved horizontally
 * farther than the system touch slop from its down point. Horizontal drags then reach the
 * children. In all other cases SwipeRefreshLayout decides.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.SwipeRefreshLayout.Widget;

namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.Subcontrols
{
    public class DynamicRecyclerViewVerticalSwipeRefreshLayout : SwipeRefreshLayout
    {
        /// <summary>
        /// Set only by the attribute constructor. It stays 0 after the runtime peer constructor, so
        /// any horizontal movement then stops interception.
        /// </summary>
        private int mTouchSlop;
        private float mPreviousX;
    
        public DynamicRecyclerViewVerticalSwipeRefreshLayout(System.IntPtr intpr, JniHandleOwnership handle) : base(intpr, handle)
        {
        }

        public DynamicRecyclerViewVerticalSwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            mTouchSlop = ViewConfiguration.Get(context).ScaledTouchSlop;
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            switch (ev.Action)
            {
                case MotionEventActions.Down:
                    // Stores the down X as the reference point for later move events.
                    mPreviousX = MotionEvent.Obtain(ev).GetX();
                    break;

                case MotionEventActions.Move:
                    var x = ev.GetX();
                    var xDiff = System.Math.Abs(x - mPreviousX);

                    // Example: slop 16 px, down at x 100, then a move to 120 gives 20 > 16, so
                    // false is returned and the base handler is skipped for that move.
                    if (xDiff > mTouchSlop)
                    {
                        return false;
                    }
                    break;
            }

            return base.OnInterceptTouchEvent(ev);
        }

    }
}
