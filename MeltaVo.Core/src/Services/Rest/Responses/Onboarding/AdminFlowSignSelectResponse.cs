/*
 * Reply to selecting a sign method, with the result as a string.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class AdminFlowSignSelectResponse : BaseResponse
    {
        public string result { get; set; }
    }
}
