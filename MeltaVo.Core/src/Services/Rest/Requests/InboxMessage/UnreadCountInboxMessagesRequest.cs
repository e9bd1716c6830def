/*
 * Unread count query, optionally narrowed by a message type string.
 */
namespace MeltaVo.Core.Services.Rest.Requests.InboxMessage
{
    public class UnreadCountInboxMessagesRequest
    {
        public string? messageType { get; set; }
    }
}
