/*
 * Reply to an OTP request carrying a contact phone number and an OTP phone number.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class AdminFlowSignGetOtpResponse : BaseResponse
    {
        public string contactPhoneNumber { get; set; }
        public string otpPhoneNumber { get; set; }
    }
}
