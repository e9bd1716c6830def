/*
 * Reply to setting an OTP, with the result as a string.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class AdminFlowSignSetOtpResponse : BaseResponse
    {
        public string result { get; set; }
    }
}
