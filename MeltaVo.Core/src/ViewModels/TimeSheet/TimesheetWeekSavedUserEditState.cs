/*
 * Holds two settable values, an all-hours-cleared flag and an updated TimesheetSubmitWeek, which
 * start as false and null.
 */
using MeltaVo.Core.Model.Timesheet;

namespace MeltaVo.Core.ViewModels.TimeSheet
{
    public class TimesheetWeekSavedUserEditState
    {
        public TimesheetWeekSavedUserEditState()
        {
            AllHoursCleared = false;
            UpdatedWeek = null;
        }

        public bool AllHoursCleared { get; set; }

        public TimesheetSubmitWeek UpdatedWeek { get; set; }
    }
}
