/*
 * A base shift plus the time range it overlaps, if any.
 */
namespace MeltaVo.Core.Code.Schedule.Common
{
    public class ShiftOriginal : BaseShift
    {
        public ShiftOverlap Overlap { get; set; }
    }
}
