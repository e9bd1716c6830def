/*
 * Extends BaseResponse with a resultType string and errorShiftIdentifiers, a list of request-side
 * ShiftIdentifiersJson entries referenced by full namespace.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public class ShiftsConfirmResponse : BaseResponse
    {
        public string resultType { get; set; } = null!;

        public List<MeltaVo.Core.Services.Rest.Requests.Shifts.ShiftIdentifiersJson> errorShiftIdentifiers { get; set; } = null!;

        public ShiftsConfirmResponse()
        {
        }
    }
}
