/*
 * Marker response type for sign-out with no fields of its own.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Network
{
	public class NetworkSignOutResponse : BaseResponse
	{
	}
}
