/*
 * Admin flow personal information request, carrying only the language type.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Onboarding
{
    public class AdminFlowPersonalInformationRequest
    {
        public string? languageType { get; set; }
    }
}
