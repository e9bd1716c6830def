using Android.Views;
using AndroidX.Core.View;

namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.ItemAnimations.Helpers
{
    /// <summary>
    /// Puts a view back in its resting state after an item animation.
    /// </summary>
    public static class ViewHelper
    {
        public static void Clear(View view)
        {
            if (view == null) return;
            view.Alpha = 1f;
            view.ScaleX = 1f;
            view.ScaleY = 1f;
            view.TranslationX = 0f;
            view.TranslationY = 0f;
            view.Rotation = 0f;
            view.RotationX = 0f;
            view.RotationY = 0f;
            ViewCompat.Animate(view).SetInterpolator(null);
        }
    }
}
