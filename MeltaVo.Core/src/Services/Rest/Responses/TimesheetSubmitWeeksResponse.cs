/*
 * Extends BaseResponse with a list of weeks, each keyed by year and week number and holding
 * PlacementJson entries; TimesheetUpdateResultJson reuses the week type as updatedWeek.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses
{
    public class TimesheetSubmitWeeksResponse : BaseResponse
    {
        public List<TimesheetSubmitWeekJson> weeks { get; set; }

        public TimesheetSubmitWeeksResponse()
        {
        }
    }

    public class TimesheetSubmitWeekJson
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int year { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int week { get; set; }
        public List<PlacementJson> placements { get; set; }
    }
}
