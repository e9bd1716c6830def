/*
 * Extends BaseResponse with a single approveResult string; the constructor does nothing.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public class ApproveExtraShiftResponse : BaseResponse
    {
        public string approveResult { get; set; }

        public ApproveExtraShiftResponse()
        {
        }
    }
}
