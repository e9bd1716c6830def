namespace MeltaVo.Droid.Source.Fragments.Timesheet.Adapter
{
    /// <summary>
    /// View types of the timesheets list.
    /// </summary>
    public enum TimesheetHolderType
    {
        NormalSheetItem,
        ExternalPayroll,
        StartSubmit,
        EmptyState,
        LoadMore
    }
}
