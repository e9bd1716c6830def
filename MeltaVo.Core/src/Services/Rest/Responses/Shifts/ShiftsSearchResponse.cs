/*
 * Extends BaseResponse with a list of WeekShiftsJson, each grouping shifts under a year and a week
 * number.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public class ShiftsSearchResponse : BaseResponse
    {
        public List<WeekShiftsJson> weekShifts { get; set; }

        public ShiftsSearchResponse()
        {
        }
    }
}
