/*
 * Timesheet week update: one wrapper holds the year and week, a list of hours overviews keyed by
 * placement number, and flags for returning the updated week and for validating contract hours.
 * Each hours overview uses the response-side HoursOverviewJson type.
 */
namespace MeltaVo.Core.Services.Rest.Requests
{
    public class TimesheetUpdateWeekRequest
    {
        public TimesheetUpdateWeekJson? updateWeek { get; set; }
    }

    public class TimesheetUpdateWeekJson
    {
        public int year { get; set; }
        public int week { get; set; }
        public List<PlacementUpdateJson>? placementUpdates { get; set; }
        public bool returnUpdatedWeek { get; set; }
        public bool validateContractHours { get; set; }
    }

    public class PlacementUpdateJson
    {
        public long placementNumber { get; set; }
        public Responses.HoursOverviewJson? hoursOverview { get; set; }
    }
}
