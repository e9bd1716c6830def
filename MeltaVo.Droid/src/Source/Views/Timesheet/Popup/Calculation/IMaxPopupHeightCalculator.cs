namespace MeltaVo.Droid.Source.Views.Timesheet.Popup.Calculation
{
    /// <summary>
    /// Maximum height of the edit pop-up.
    /// </summary>
    public interface IMaxPopupHeightCalculator
    {
        int CalculateMaximumHeight();
    }
}
