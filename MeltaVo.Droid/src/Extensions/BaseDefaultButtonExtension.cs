/*
 * Adds a button's idle shadow height, plus optional extra padding, to its bottom margin and leaves
 * the other three margins unchanged.
 */
using Android.Views;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;

namespace MeltaVo.Droid.Extensions
{
    public static class BaseDefaultButtonExtension
    {
        public static void UpdateMarginIfNeeded(this BaseDefaultButton button, float extraPadding = 0)
        {
            // Nothing changes for a null button, a zero idle shadow, or layout params that are not
            // margin params.
            if (button == null || button.ShadowHeightIdle == 0)  return;
            

            if (button.LayoutParameters is ViewGroup.MarginLayoutParams marginLayoutParams)
            {
                // Each call adds to the current margin again; for example, bottom 8, shadow 4 and
                // extra 2.5 gives (int)14.5 = 14.
                marginLayoutParams.SetMargins(marginLayoutParams.MarginStart, marginLayoutParams.TopMargin, marginLayoutParams.MarginEnd, (int)(marginLayoutParams.BottomMargin + button.ShadowHeightIdle + extraPadding)); 
            }
        }
    }
}
