/*
 * Reuses the BaseShiftJson fields and adds an optional overlap time span.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public class ShiftOriginalJson : BaseShiftJson
    {
        public ShiftOverlapJson overlap { get; set; }
    }
}
