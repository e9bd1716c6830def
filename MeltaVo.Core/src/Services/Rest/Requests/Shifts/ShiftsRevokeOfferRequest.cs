/*
 * Revoke-offer body naming one shift by its long id.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Shifts
{
    public class ShiftsRevokeOfferRequest
    {
        public long shiftId { get; set; }
    }
}
