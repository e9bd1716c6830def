/*
 * Approve body naming one extra shift by its integer shift id.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Shifts
{
    public class ApproveExtraShiftRequest
    {
        public int shiftId { get; set; }
    }
}
