/*
 * Extends BaseResponse with one TimesheetUpdateResultJson. It holds a status string, a placement
 * number, contract hours, an error string with its parameter list, placement-to-declaration number
 * mappings, and the updated week as a TimesheetSubmitWeekJson.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses
{
    public class TimesheetUpdateWeekResponse : BaseResponse
    {
        public TimesheetUpdateResultJson result { get; set; } = null!;

        public TimesheetUpdateWeekResponse()
        {
        }
    }

    public class TimesheetUpdateResultJson
    {
        public string updateStatus { get; set; } = null!;
        public string placementNumber { get; set; } = null!;
        /// <summary>
        /// contractHours is a string, not a number, so any arithmetic needs parsing first.
        /// </summary>
        public string contractHours { get; set; } = null!;
        public string placementError { get; set; } = null!;
        public List<PlacementMappingJson> placementMappings { get; set; } = null!;
        public TimesheetSubmitWeekJson updatedWeek { get; set; } = null!;
        public List<string> placementErrorParams { get; set; } = null!;
    }

    public class PlacementMappingJson
    {
        public string placementNumber { get; set; } = null!;
        public string declarationNumber { get; set; } = null!;
    }
}
