using Android.Views;
using Android.Widget;

namespace MeltaVo.Droid.Source.Controls
{
    /// <summary>
    /// Text view helpers of the old controls.
    /// </summary>
    public static class TextViewExtensions
    {
        /// <summary>
        /// Centres the text both ways inside the text view.
        /// </summary>
        public static void AlignCenter(this TextView textView)
        {
            textView.Gravity = GravityFlags.Center;
            textView.TextAlignment = TextAlignment.Center;
        }
    }
}
