/*
 * Availability entry body: the type, a date range given as plain strings, a note, and an
 * unavailabilityReasonIndex integer that is 0 when unset.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Availability
{
    public class AvailabilityRequest
    {
        public string? availabilityType { get; set; }
        public string? dateFrom { get; set; }
        public string? dateTo { get; set; }
        public string? note { get; set; }
        public int unavailabilityReasonIndex { get; set; }
    }
}
