/*
 * Extends BaseResponse with one nested AdminContactJson, which is null when not supplied.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class AdminFlowContactResponse : BaseResponse
    {
        public AdminContactJson contact { get; set; }
    }
}
