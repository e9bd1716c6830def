/*
 * Adds no members, so its content is exactly what BaseResponse defines.
 */
namespace MeltaVo.Core.Services.Rest.Responses.InboxMessage
{
    public class InboxMessageReadResponse : BaseResponse
    {
    }
}
