/*
 * Reject body naming one call-up by its long id.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Shifts
{
    public class ShiftsRejectRequest
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public long callUpId { get; set; }
    }
}
