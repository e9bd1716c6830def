/*
 * Extends BaseResponse with a ShiftsSummaryJson of counts and two WeekModelJson bounds, startWeek
 * and endWeek.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public class ShiftsSummaryResponse : BaseResponse
    {
        public ShiftsSummaryJson summary { get; set; }
        public WeekModelJson startWeek { get; set; }
        public WeekModelJson endWeek { get; set; }

        public ShiftsSummaryResponse()
        {
        }
    }

    /// <summary>
    /// Holds five plain int counters, each 0 when its key is absent.
    /// </summary>
    public class ShiftsSummaryJson
    {
        public int totalShifts { get; set; }
        public int actionableShifts { get; set; }
        public int newShifts { get; set; }
        public int changedShifts { get; set; }
        public int cancelledShifts { get; set; }
    }
}
