/*
 * Start and end of an overlap, copied from ShiftOverlapJson.
 */
namespace MeltaVo.Core.Code.Schedule.Common
{
    public class ShiftOverlap
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate   { get; set; }
    }
}
