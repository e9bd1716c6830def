/*
 * Reply to submitting the admin flow, with the result as a string.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class AdminFlowSubmitResponse : BaseResponse
    {
        public string adminSubmitResult { get; set; }
    }
}
