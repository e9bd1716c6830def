/*
 * Holds the same fields as the shift search body, for the summary call: an optional
 * converter-handled date, a week offset and shift type filters.
 */
using MeltaVo.Core.Services.Rest.Converters;
using MeltaVo.Core.Services.Rest.Responses.Shifts;

namespace MeltaVo.Core.Services.Rest.Requests.Shifts
{
    public class ShiftsSummaryRequest
    {
        [JsonConverter(typeof(CustomDateConverter))]
        public DateTime? date { get; set; }
        public int weekOffset { get; set; }
        public List<ShiftTypeJson>? filters { get; set; }
    }
}
