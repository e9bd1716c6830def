/*
 * Reply wrapping one AdminSroiJson alongside the BaseResponse fields.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class AdminFlowSroiResponse : BaseResponse
    {
        public AdminSroiJson sroi { get; set; }
    }
}
