/*
 * Reply to an availability request, adding feedback and special-day description text to
 * BaseResponse.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Availability
{
    public class AvailabilityRequestResponse : BaseResponse
    {
        public string deviatingAvailabilityRequestFeedback { get; set; }
        public string descriptionSpecialDay { get; set; }
    }
}
