using System;
using Android.App;
using Android.Views;
using Plugin.CurrentActivity;
using MileFen.Droid.Source.Common.Enums;

namespace MileFen.Droid.Source.Extentions
{
    /// <summary>
    /// Shows overlays (bottom sheets, dialogs, toasts, action menus) by adding them to the content
    /// view of the current activity, ordered by the depth in their DepthTag.
    /// </summary>
    public static class OverlayExtensions
    {
        public static Activity CurrentActivity => CrossCurrentActivity.Current?.Activity;

        public static ViewGroup GetMainContentView()
        {
            return CurrentActivity?.FindViewById<ViewGroup>(Android.Resource.Id.Content);
        }

        /// <summary>
        /// Adds the view on top of every overlay with a lower or equal depth and returns the
        /// content view it was added to (null when there is no activity).
        /// </summary>
        public static ViewGroup ShowInMainActivity(this View view, int depth)
        {
            var content = GetMainContentView();
            if (content == null || view == null) return content;

            view.RemoveViewFromParent();
            var index = content.ChildCount;
            for (var i = 0; i < content.ChildCount; i++)
            {
                if (content.GetChildAt(i).Tag is DepthTag tag && tag.Depth > depth)
                {
                    index = i;
                    break;
                }
            }

            var layoutParameters = view.LayoutParameters ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            content.AddView(view, index, layoutParameters);
            return content;
        }

        /// <summary>
        /// Gives the shown overlay the back key: focused, it gets the key before the activity (as a
        /// view in the activity's window does on Android, whatever the activity's OnBackPressed
        /// does) and runs onBack when the key is released.
        /// </summary>
        public static void TakeBackKey(this View overlay, Action onBack)
        {
            overlay.FocusableInTouchMode = true;
            overlay.KeyPress += (s, e) =>
            {
                e.Handled = e.KeyCode == Keycode.Back;
                if (e.Handled && e.Event.Action == KeyEventActions.Up) onBack();
            };
            overlay.RequestFocus();
        }

        public static void RemoveFromMainActivity(this View view)
        {
            view.RemoveViewFromParent();
        }
    }
}
