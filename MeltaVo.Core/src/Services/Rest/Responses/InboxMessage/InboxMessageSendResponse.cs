/*
 * Marker response type that adds no fields to the base response.
 */
namespace MeltaVo.Core.Services.Rest.Responses.InboxMessage
{
	public class InboxMessageSendResponse : BaseResponse
	{
	}
}
