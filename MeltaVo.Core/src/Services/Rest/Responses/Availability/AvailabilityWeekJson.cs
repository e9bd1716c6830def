/*
 * One week of availability: year and week number, start and end date strings, and one day object
 * for each weekday from Monday to Sunday.
 */
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses.Availability
{
    public class AvailabilityWeekJson
    {
        /// <summary>
        /// A JSON null leaves year at 0 instead of failing deserialization, and the same holds for
        /// weekNumber below.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long year { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long weekNumber { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }
        /// <summary>
        /// Each weekday is its own property rather than a list entry, so a day the reply omits
        /// stays null.
        /// </summary>
        public AvailabilityDayJson availabilityMonday { get; set; }
        public AvailabilityDayJson availabilityTuesday { get; set; }
        public AvailabilityDayJson availabilityWednesday { get; set; }
        public AvailabilityDayJson availabilityThursday { get; set; }
        public AvailabilityDayJson availabilityFriday { get; set; }
        public AvailabilityDayJson availabilitySaturday { get; set; }
        public AvailabilityDayJson availabilitySunday { get; set; }
    }
}
