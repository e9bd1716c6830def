/*
 * Declares no members; its content is whatever BaseResponse defines.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Onboarding
{
    public class LbvUpdateResponse : BaseResponse
    {
    }
}
