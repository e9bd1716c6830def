/*
 * Timesheet week metadata query by year and week number.
 */
namespace MeltaVo.Core.Services.Rest.Requests
{
    public class TimesheetWeekMetadataRequest
    {
        public int year { get; set; }
        public int week { get; set; }
    }
}
