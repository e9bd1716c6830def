/*
 * Enumerates the five row view kinds in the timesheet adapter.
 */
namespace MeltaVo.Droid.Source.Fragments.Timesheet.Adapter {
    public enum TimesheetAdapterViewTypes {
        LoadMore,
        Sheet,
        StartSubmitCard,
        NoSheetsAvailable,
        ExternalPayroll
    }
}
