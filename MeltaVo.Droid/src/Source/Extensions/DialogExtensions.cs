using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Widget;
using System.Collections.Generic;

namespace MeltaVo.Droid.Source.Extensions
{
    /// <summary>
    /// Provides extension methods for <see cref="Android.App.Dialog"/>.
    /// </summary>
    public static class DialogExtensions
    {
        private const string DIALOG_TITLE = "alertTitle";
        private const string DIALOG_DIVIDER = "titleDivider";

        /// <summary>
        /// Show the <see cref="Android.App.Dialog"/> with branded title text and divider.
        /// </summary>
        ///
        /// <param name="dialog">The branded dialog.</param>
        /// <param name="titleColor">The title color.</param>
        /// <param name="dividerColor">The divider color.</param>
        public static void ShowBranded(this Android.App.Dialog dialog, Android.Graphics.Color titleColor, Android.Graphics.Color dividerColor)
        {
            // The dialog is shown first because its window and decor view, which the title,
            // divider and picker lookups search, are only built once it is shown.
            dialog.Show();
            dialog.ApplyCompatibilityTitleBranding(titleColor);
            dialog.ApplyCompatibilityDividerBranding(dividerColor);
            ApplyDividerColorForPickers(dialog.Window.DecorView, dividerColor);
        }

        /// <summary>
        /// Show the <see cref="Android.App.Dialog"/> with branded divider.
        /// </summary>
        ///
        /// <param name="dialog">The branded dialog.</param>
        /// <param name="dividerColor">The divider color.</param>
        public static void ShowBranded(this Android.App.Dialog dialog, Android.Graphics.Color dividerColor)
        {
            dialog.Show();
            dialog.ApplyCompatibilityDividerBranding(dividerColor);
            ApplyDividerColorForPickers(dialog.Window.DecorView, dividerColor);
        }

        /// <summary>
        /// Apply the title branding on the <see cref="Android.App.Dialog"/>.
        /// </summary>
        ///
        /// <param name="dialog">The dialog.</param>
        /// <param name="titleColor">The title color.</param>
        private static void ApplyCompatibilityTitleBranding(this Android.App.Dialog dialog, Android.Graphics.Color titleColor)
        {
            // The title view is looked up by its name in the platform's own resources; when it is
            // absent the lookup yields no view and the exception is swallowed, so branding is best
            // effort.
            try
            {
                var resources = dialog.Context.Resources;
                var titleId = resources.GetIdentifier(DIALOG_TITLE, "id", "android");
                var decorView = dialog.Window.DecorView.FindViewById<Android.Widget.TextView>(titleId);

                decorView.SetTextColor(titleColor);
            }
            catch { }
        }

        /// <summary>
        /// Apply the divider branding on the <see cref="Android.App.Dialog"/>.
        /// </summary>
        ///
        /// <param name="dialog">The dialog.</param>
        /// <param name="dividerColor">The divider color.</param>
        private static void ApplyCompatibilityDividerBranding(this Android.App.Dialog dialog, Android.Graphics.Color dividerColor)
        {
            // Same best-effort lookup as the title: a missing platform divider view leaves the
            // dialog unbranded and does not throw.
            try
            {
                var resources = dialog.Context.Resources;
                var titleDividerId = resources.GetIdentifier(DIALOG_DIVIDER, "id", "android");
                var titleDivider = dialog.Window.DecorView.FindViewById(titleDividerId);

                titleDivider.SetBackgroundColor(dividerColor);
            }
            catch { }
        }

        #region NumberPicker

        /// <summary>
        /// Recolours the dividers of every NumberPicker in the dialog, so date and time pickers
        /// match the brand colour.
        /// </summary>
        private static void ApplyDividerColorForPickers(Android.Views.View dialogView, Android.Graphics.Color dividerColor)
        {
            var numberPickers = FindNumberPickers(dialogView as Android.Views.ViewGroup);
            foreach(var np in numberPickers)
            {
                np.SetDividerDrawable(new ColorDrawable(dividerColor));
                np.Invalidate();
            }
        }

        /// <summary>
        /// Depth-first search of the whole view tree; a null group yields an empty list, and a
        /// picker that is itself a group is both added and searched.
        /// </summary>
        private static List<NumberPicker> FindNumberPickers(Android.Views.ViewGroup viewGroup)
        {
            List<NumberPicker> result = new List<NumberPicker>();
            if (viewGroup != null)
            {
                for (int i = 0; i < viewGroup.ChildCount; i++)
                {
                    var child = viewGroup.GetChildAt(i);
                    if (child is NumberPicker np)
                    {
                        result.Add(np);
                    }
                    if (child is Android.Views.ViewGroup childGroup)
                    {
                        result.AddRange(FindNumberPickers(childGroup));
                    }
                }
            }
            return result;
        }

        #endregion
    }
}
