using Android.Content;
using Android.Views;
using MeltaVo.Droid.Source.Layouts;

namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.Initialization
{
    /// <summary>
    /// Creates the two views of the edit pop-up: the dimming back fade and the pop-up container.
    /// </summary>
    public interface IPopupElementBuilder
    {
        View CreateBackFadeView(Context context);

        RestrictableLinearLayout CreatePopupView(Context context);
    }
}
