/*
 * Adds no members to BaseResponse and exists as a separate response type.
 */
namespace MeltaVo.Core.Services.Rest.Responses
{
    public class SubmitFeedbackFormResponse : BaseResponse
    {
        public SubmitFeedbackFormResponse()
        {
        }
    }
}
