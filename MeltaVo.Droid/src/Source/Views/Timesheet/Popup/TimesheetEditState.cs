namespace MeltaVo.Droid.Source.Views.Timesheet.Popup
{
    /// <summary>
    /// Which kind of hours the timesheet line editor is editing.
    /// </summary>
    public enum TimesheetEditState
    {
        NotEditting,
        EdittingBillable,
        EdittingNonBillable
    }
}
