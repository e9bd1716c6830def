/*
 * Holds an email and a phone number string, both null until set.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class AdminContactJson
    {
        public string email { get; set; }
        public string phoneNumber { get; set; }
    }
}
