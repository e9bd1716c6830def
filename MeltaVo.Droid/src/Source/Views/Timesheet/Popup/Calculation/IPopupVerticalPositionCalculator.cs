using Android.Views;

namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.Calculation
{
    /// <summary>
    /// Vertical position (y) of the edit pop-up inside the decor view, hidden and shown.
    /// </summary>
    public interface IPopupVerticalPositionCalculator
    {
        int CalculateVerticalPositionWhenHidden(View decorView, View popupView);

        int CalculateVerticalPositionWhenVisible(View decorView, View popupView);
    }
}
