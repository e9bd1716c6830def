/*
 * Declares no members of its own; its content is whatever BaseResponse defines.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Go
{
    public class GoCallbackResponse : BaseResponse
    {
    }
}
