/*
 * Extends BaseResponse with a resultType string that starts out null.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public class ShiftsRejectResponse : BaseResponse
    {
        public string resultType { get; set; } = null!;

        public ShiftsRejectResponse()
        {
        }
    }
}
