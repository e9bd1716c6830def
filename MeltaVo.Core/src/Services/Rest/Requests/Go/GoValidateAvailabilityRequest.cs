/*
 * Availability validation body pairing a postal code with a list of Go job options.
 */
using MeltaVo.Core.Services.Rest.Model.Go;

namespace MeltaVo.Core.Services.Rest.Requests.Go
{
    public class GoValidateAvailabilityRequest
    {
        public string? postalCode { get; set; }
        public List<GoJobOptionJson>? jobOptions { get; set; }
    }
}
