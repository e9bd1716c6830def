/*
 * Availability weeks query by year and week number, with a maxResult limit.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Availability
{
    public class AvailabilityWeeksRequest
    {
        public int maxResult { get; set; }
        public int year { get; set; }
        public int week { get; set; }
    }
}
