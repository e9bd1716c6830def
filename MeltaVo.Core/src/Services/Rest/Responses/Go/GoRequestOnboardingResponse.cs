/*
 * Reply to an onboarding request, with the result as a string.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class GoRequestOnboardingResponse : BaseResponse
    {
        public string onboardingRequestResult { get; set; }
    }
}
