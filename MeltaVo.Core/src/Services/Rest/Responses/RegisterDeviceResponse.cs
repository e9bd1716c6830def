/*
 * Response with nothing beyond BaseResponse's status code and message.
 */
namespace MeltaVo.Core.Services.Rest.Responses
{
    public class RegisterDeviceResponse : BaseResponse
    {
    }
}
