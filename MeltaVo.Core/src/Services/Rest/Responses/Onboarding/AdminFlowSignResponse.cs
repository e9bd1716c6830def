/*
 * Reply holding a URL string for signing.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class AdminFlowSignResponse : BaseResponse
    {
        public string url { get; set; }
    }
}
