/*
 * Export range body whose start and end dates both go through CustomDateConverter. Both are
 * non-nullable, so an unset date is DateTime.MinValue.
 */
using MeltaVo.Core.Services.Rest.Converters;

namespace MeltaVo.Core.Services.Rest.Requests.Shifts
{
    public class ShiftsExportRequest
    {
        [JsonConverter(typeof(CustomDateConverter))]
        public DateTime startDate { get; set; }

        [JsonConverter(typeof(CustomDateConverter))]
        public DateTime endDate { get; set; }
    }
}
