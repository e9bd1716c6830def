/*
 * Extends ViewPager so swiping can be turned off. While SwipeEnabled is false both touch handlers
 * return false, so the pager neither intercepts nor consumes touches and its pages still receive
 * them. The starting value comes from the swipeEnabled attribute (default true), and later changes
 * raise SwipeEnabledStateChanged.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace MeltaVo.Droid.Source.Widgets
{
    public class ManagableViewPager : AndroidX.ViewPager.Widget.ViewPager
    {

        private bool mSwipeEnabled = true;
        
        /// <summary>
        /// Stays false while the constructor assigns the attribute value, so that first assignment
        /// raises no event.
        /// </summary>
        private bool mSetupCompleted = false;

        public ManagableViewPager(IntPtr intpr, Android.Runtime.JniHandleOwnership handle) : base(intpr, handle) { }

        public ManagableViewPager(Context context) : this(context, null) { }
        public ManagableViewPager(Context context, IAttributeSet attrs) : this(context, attrs, Resource.Attribute.managableViewPagerStyle) { }

        /// <summary>
        /// defStyle is only used to look up attributes; the base constructor gets just context and
        /// attrs.
        /// </summary>
        public ManagableViewPager(Context context, IAttributeSet attrs,
            int defStyle) : base(context, attrs)
        {

            var a = context.ObtainStyledAttributes(attrs, Resource.Styleable.ManagableViewPager, defStyle, Resource.Style.Pruimpje_ManagableViewPager);
            SwipeEnabled = a.GetBoolean(Resource.Styleable.ManagableViewPager_swipeEnabled, true);
            a.Recycle();
            mSetupCompleted = true;
        }

        public bool SwipeEnabled
        {
            get { return mSwipeEnabled; }
            set
            {
                mSwipeEnabled = value;
                if (mSetupCompleted)
                {
                    RaiseSwipeEnabledStateChanged();
                }
            }
        }

        private void RaiseSwipeEnabledStateChanged()
        {
            // Raised on every assignment after construction, even when the value is unchanged.
            SwipeEnabledStateChanged?.Invoke(this, new EventArgs());
        }

        public event EventHandler SwipeEnabledStateChanged;

        public override bool OnTouchEvent(MotionEvent e)
        {
            // Returning false leaves the touch unconsumed, so the pager does not scroll.
            if (!SwipeEnabled)
            {
                return false;
            }

            return base.OnTouchEvent(e);
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            // Not intercepting lets child views keep handling touches while swiping is off.
            if (!SwipeEnabled)
            {
                return false;
            }

            return base.OnInterceptTouchEvent(ev);
        }

    }
}
