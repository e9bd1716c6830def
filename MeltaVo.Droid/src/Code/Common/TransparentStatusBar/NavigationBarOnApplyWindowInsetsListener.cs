/*
 * Window-insets listener that turns navigation-bar insets into the view's margins, and raises the
 * bottom margin above the on-screen keyboard while it shows. The insets are returned unchanged.
 */
using Android.Views;
using AndroidX.Core.Graphics;
using AndroidX.Core.View;
using MeltaVo.Core.Utils;

namespace MeltaVo.Droid.Code.Common.TransparentStatusBar
{
    public class NavigationBarOnApplyWindowInsetsListener : Java.Lang.Object, IOnApplyWindowInsetsListener
    {
        public WindowInsetsCompat OnApplyWindowInsets(View view, WindowInsetsCompat insets)
        {
            var bottom = insets.GetInsets(WindowInsetsCompat.Type.Ime()).Bottom;
            var defaultInsets = insets.GetInsets(WindowInsetsCompat.Type.NavigationBars());

            if (view.LayoutParameters is ViewGroup.MarginLayoutParams p)
            {
                p.LeftMargin = defaultInsets.Left;
                p.TopMargin = defaultInsets.Top;
                p.RightMargin = defaultInsets.Right;
                // For example, a keyboard inset of 800 replaces a navigation-bar inset of 48; with
                // the keyboard hidden the IME bottom is 0 and 48 is used.
                p.BottomMargin = bottom == 0 ? defaultInsets.Bottom : bottom;
                view.RequestLayout();
            }
            else
            {
                // Only views whose layout params support margins can be adjusted; other views are
                // left as they are.
                LogTrace.TaggedTrace(nameof(NavigationBarOnApplyWindowInsetsListener),
                    "The view does not support margins. Cannot adjust for system UI elements.");
            }

            return insets;
        }
    }
}
