/*
 * Adds nothing to BaseResponse; the empty constructor only gives the response a distinct type.
 */
namespace MeltaVo.Core.Services.Rest.Responses
{
    public class SubmitContactFormResponse : BaseResponse
    {
        public SubmitContactFormResponse()
        {
        }
    }
}
