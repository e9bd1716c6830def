/*
 * Reply to selecting a process type, with the result as a string.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class SelectProcessTypeResponse : BaseResponse
    {
        public string selectProcessTypeResult { get; set; }
    }
}
