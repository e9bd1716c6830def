using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;

namespace MileFen.Droid.Source.Common.Tabs
{
    /// <summary>
    /// The view pager behind a tab bar; while locked the user cannot swipe between pages (the
    /// tab bar still changes them).
    /// </summary>
    public class LockableViewPager : ViewPager
    {
        public LockableViewPager(Context context) : base(context) { }
        public LockableViewPager(Context context, IAttributeSet attributes) : base(context, attributes) { }
        protected LockableViewPager(IntPtr intpr, JniHandleOwnership handle) : base(null) { }

        public bool IsLocked { get; set; } = true;

        public override bool OnInterceptTouchEvent(MotionEvent ev) => !IsLocked && base.OnInterceptTouchEvent(ev);

        public override bool OnTouchEvent(MotionEvent e) => !IsLocked && base.OnTouchEvent(e);
    }
}
