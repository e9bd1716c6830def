/*
 * First name and social security number; AdminProfileJson extends these fields.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class AdminUpdateProfileJson
    {
        public string firstName { get; set; }
        public string socialSecurityNumber { get; set; }
    }
}
