/*
 * Marker response type adding no fields to the base response.
 */
namespace MeltaVo.Core.Services.Rest.Responses.Network
{
	public class SaveProfileResponse : BaseResponse
	{
	}
}
