using Android.Content;
using Android.Views;
using Android.Views.InputMethods;

namespace MeltaVo.Droid.Source.Utilities
{
    public static class KeyboardUtilities
    {
        /// <summary>
        /// Hides the keyboard from the view's window
        /// </summary>
        /// <param name="view">The view</param>
        /// <param name="viewContext">The context of the view</param>
        public static void HideKeyboard(this View view, Context viewContext)
        {
            // A null view or context is silently ignored, so callers do not need their own checks.
            if (view != null && viewContext != null)
            {
                var inputMethodManager = (InputMethodManager)viewContext.GetSystemService(Context.InputMethodService);
                inputMethodManager.HideSoftInputFromWindow(view.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
            }
        }
    }
}
