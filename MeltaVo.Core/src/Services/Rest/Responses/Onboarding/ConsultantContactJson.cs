/*
 * A consultant's name, phone number and email address as plain strings.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class ConsultantContactJson
    {
        public string name { get; set; }
        public string phoneNumber { get; set; }
        public string emailAddress { get; set; }
    }
}
