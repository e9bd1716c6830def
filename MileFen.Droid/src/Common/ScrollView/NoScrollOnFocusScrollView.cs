using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace MileFen.Droid.Source.Common.ScrollView
{
    /// <summary>
    /// A scroll view that does not scroll to a child just because it got focus; the screen
    /// decides what to bring into view.
    /// </summary>
    public class NoScrollOnFocusScrollView : Android.Widget.ScrollView
    {
        public NoScrollOnFocusScrollView(Context context) : base(context) { }
        public NoScrollOnFocusScrollView(Context context, IAttributeSet attributes) : base(context, attributes) { }
        protected NoScrollOnFocusScrollView(IntPtr intpr, JniHandleOwnership handle) : base(null) { }

        public override bool RequestChildRectangleOnScreen(View child, Rect rectangle, bool immediate) => false;
    }
}
