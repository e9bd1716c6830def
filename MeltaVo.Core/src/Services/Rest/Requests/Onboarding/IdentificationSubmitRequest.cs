/*
 * Identification submit body with the online flow step and a flag saying whether the social
 * security number is editable.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Onboarding
{
    public class IdentificationSubmitRequest
    {
        public string? onlineFlowStep { get; set; }
        public bool socialSecurityNumberEditable { get; set; }
    }
}
