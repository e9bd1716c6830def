/*
 * Plain holder that keeps a timesheet week, its timesheet data and an overview flag together. The
 * parameterless constructor leaves both references null and the flag false.
 */
using MeltaVo.Core.Model.Timesheet;

namespace MeltaVo.Core.ViewModels.TimeSheet
{
    public class TimesheetSubmissionInfo
    {
        public TimesheetSubmissionInfo()
        {
        }

        public TimesheetSubmissionInfo(TimesheetWeek timesheetWeek, TimesheetData timesheetData, bool isEditFromList = false)
        {
            Week = timesheetWeek;
            TimesheetMetadata = timesheetData;
            // The isEditFromList argument is stored as IsFromTimesheetsOverview.
            IsFromTimesheetsOverview = isEditFromList;
        }

        public TimesheetWeek Week { get; set; }
        public TimesheetData TimesheetMetadata { get; set; }
        public bool IsFromTimesheetsOverview { get; set; }
    }
}
