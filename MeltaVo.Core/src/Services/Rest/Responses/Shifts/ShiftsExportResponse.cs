/*
 * Extends BaseResponse with a list of ShiftEventJson entries under events, null until assigned.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public class ShiftsExportResponse : BaseResponse
    {
        public List<ShiftEventJson> events { get; set; } = null!;

        public ShiftsExportResponse()
        {
        }
    }
}
