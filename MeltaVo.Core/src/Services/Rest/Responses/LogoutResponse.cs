/*
 * Marker response type with no fields beyond the base response.
 */
namespace MeltaVo.Core.Services.Rest.Responses
{
	public class LogoutResponse : BaseResponse
	{
	}
}
