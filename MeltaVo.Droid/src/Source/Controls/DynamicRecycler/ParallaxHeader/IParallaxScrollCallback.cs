/*
 * Callback given a parallax view with its scroll percentage and offset.
 */
using Android.Views;

namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.ParallaxHeader
{
    public interface IParallaxScrollCallback
    {
        void OnParallaxScroll(float percentage, float offset, View parallax);
    }
}
