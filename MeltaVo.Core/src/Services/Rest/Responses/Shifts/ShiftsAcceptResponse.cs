/*
 * Extends BaseResponse with a resultType string that starts null until set.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public class ShiftsAcceptResponse : BaseResponse
    {
        public string resultType { get; set; } = null!;

        public ShiftsAcceptResponse()
        {
        }
    }
}
