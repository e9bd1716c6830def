/*
 * A view pager that ignores touch input: it never intercepts touches meant for its pages and never
 * consumes touches itself. Users therefore cannot swipe between pages, and the current page
 * changes only from code.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;

namespace MeltaVo.Droid.Source.Widgets
{
	public class NonSwipeableViewPager : ViewPager
	{
		public NonSwipeableViewPager(Context context) : base(context)
		{
            Initialize();
		}

		public NonSwipeableViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
		{
            Initialize();
		}

        /// <summary>
        /// Returning false leaves every touch with the child views, so the pager never starts a
        /// drag.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            return false;
        }

        /// <summary>
        /// Returning false means touches that reach the pager itself go unhandled and pass back to
        /// its parent.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            return false;
        }

        private void Initialize()
        {}
	}
}
