/*
 * Extends BaseResponse with a resultType string, which is null until set.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public class ShiftsRevokeOfferResponse : BaseResponse
    {
        public string resultType { get; set; } = null!;

        public ShiftsRevokeOfferResponse()
        {
        }
    }
}
