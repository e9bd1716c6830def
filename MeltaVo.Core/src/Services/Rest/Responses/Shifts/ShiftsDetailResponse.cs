/*
 * Extends BaseResponse with one ShiftDetailJson, which is null until set.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public class ShiftsDetailResponse : BaseResponse
    {
        public ShiftDetailJson shiftDetail { get; set; } = null!;

        public ShiftsDetailResponse()
        {
        }
    }
}
