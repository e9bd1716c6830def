/*
 * Admin flow submit body naming the admin flow step and the language type.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Onboarding
{
    public class AdminFlowSubmitRequest
    {
        public string? adminFlowStep { get; set; }
        public string? languageType { get; set; }
    }
}
