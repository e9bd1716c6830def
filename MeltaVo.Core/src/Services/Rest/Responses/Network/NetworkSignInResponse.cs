/*
 * Marker response type that adds nothing to the base response fields.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Network
{
	public class NetworkSignInResponse : BaseResponse
	{
	}
}
