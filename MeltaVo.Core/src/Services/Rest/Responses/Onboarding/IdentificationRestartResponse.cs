/*
 * Reply to restarting identification, with the result as a string.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class IdentificationRestartResponse : BaseResponse
    {
        public string identificationRestartResult { get; set; }
    }
}
