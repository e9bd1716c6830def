using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MeltaVo.Droid.Source.Layouts;

namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.Initialization
{
    /// <summary>
    /// Back fade filling the screen in half-transparent black, and a white vertical pop-up
    /// container across the full width; the pop-up starts invisible until it is positioned.
    /// </summary>
    public class DefaultPopupElementBuilder : IPopupElementBuilder
    {
        public View CreateBackFadeView(Context context)
        {
            var backFade = new View(context)
            {
                LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent),
                Alpha = 0f,
                Clickable = true
            };
            backFade.SetBackgroundColor(Color.Argb(128, 0, 0, 0));
            return backFade;
        }

        public RestrictableLinearLayout CreatePopupView(Context context)
        {
            var popup = new RestrictableLinearLayout(context)
            {
                Orientation = Android.Widget.Orientation.Vertical,
                LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                Visibility = ViewStates.Invisible,
                Clickable = false
            };
            popup.SetBackgroundColor(Color.White);
            return popup;
        }
    }
}
