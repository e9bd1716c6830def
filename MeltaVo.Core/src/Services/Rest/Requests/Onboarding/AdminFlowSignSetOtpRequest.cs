/*
 * Admin flow OTP setup body carrying only a phone number.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Onboarding
{
    public class AdminFlowSignSetOtpRequest
    {
        public string? phoneNumber { get; set; }
    }
}
