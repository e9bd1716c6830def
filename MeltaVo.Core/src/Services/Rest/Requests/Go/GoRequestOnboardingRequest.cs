/*
 * Onboarding request body naming one job by its identifier.
 */
namespace MeltaVo.Core.Services.Rest.Requests.Go
{
    public class GoRequestOnboardingRequest
    {
        public string? jobIdentifier { get; set; }
    }
}
