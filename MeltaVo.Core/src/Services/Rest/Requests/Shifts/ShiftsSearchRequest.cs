/*
 * Shift search body: an optional date handled by CustomDateConverter, an integer week offset that
 * is 0 when unset, and shift type filters from the shift responses.
 */
using MeltaVo.Core.Services.Rest.Converters;
using MeltaVo.Core.Services.Rest.Responses.Shifts;

namespace MeltaVo.Core.Services.Rest.Requests.Shifts
{
    public class ShiftsSearchRequest
    {
        [JsonConverter(typeof(CustomDateConverter))]
        public DateTime? date { get; set; }
        public int weekOffset { get; set; }
        public List<ShiftTypeJson>? filters { get; set; }
    }
}
