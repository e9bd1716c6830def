/*
 * One job's full information plus the onboarding fields from GoBaseStatusResponse.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class GoJobResponse : GoBaseStatusResponse
    {
        public JobInformationJson job { get; set; }
    }
}
