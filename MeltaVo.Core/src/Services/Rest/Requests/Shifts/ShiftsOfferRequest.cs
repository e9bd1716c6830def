/*
 * Offer body naming one shift by its long id.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Shifts
{
    public class ShiftsOfferRequest
    {
        public long shiftId { get; set; }
    }
}
