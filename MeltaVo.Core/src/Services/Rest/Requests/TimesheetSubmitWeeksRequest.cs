/*
 * Timesheet weeks query by year and week, with a maxResult limit and an ignoreMetadata flag.
 */
namespace MeltaVo.Core.Services.Rest.Requests
{
    public class TimesheetSubmitWeeksRequest
    {
        public int year { get; set; }
        public int week { get; set; }
        public int maxResult { get; set; }
        public bool ignoreMetadata { get; set; }
    }
}
