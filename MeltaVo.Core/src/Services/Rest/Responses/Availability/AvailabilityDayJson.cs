/*
 * One day of availability: its date string, the intervals on it and an optional special-day entry.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Availability
{
    public class AvailabilityDayJson
    {
        public List<AvailabilityIntervalJson> availabilities { get; set; }
        public SpecialDayJson specialDay { get; set; }
        public string date { get; set; }
    }
}
