/*
 * Extends BaseResponse with one nested AdminBankJson, which is null when not supplied.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class AdminFlowBankResponse : BaseResponse
    {
        public AdminBankJson bank { get; set; }
    }
}
