/*
 * Extends BaseResponse with a resultType string, which is null until set.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Shifts
{
    public class ShiftsOfferResponse : BaseResponse
    {
        public string resultType { get; set; } = null!;

        public ShiftsOfferResponse()
        {
        }
    }
}
