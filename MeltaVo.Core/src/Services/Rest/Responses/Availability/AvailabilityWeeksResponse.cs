/*
 * Reply carrying a list of availability weeks alongside the BaseResponse fields.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Availability
{
    public class AvailabilityWeeksResponse : BaseResponse
    {
        public List<AvailabilityWeekJson> weeks { get; set; }
    }
}
