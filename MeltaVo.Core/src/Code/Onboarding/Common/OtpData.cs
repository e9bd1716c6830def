/*
 * Carries two phone-number strings, named for contact and OTP use.
 */
namespace MeltaVo.Core.Code.Onboarding.Common
{
    public partial class OtpData
    {
        public string ContactPhoneNumber { get; set; }
        public string OtpPhoneNumber { get; set; }
    }
}
