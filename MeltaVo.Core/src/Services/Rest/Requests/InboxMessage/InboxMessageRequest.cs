/*
 * Inbox query with a maxResult count and a fromMessageId starting point.
 */
namespace MeltaVo.Core.Services.Rest.Requests.InboxMessage
{
    public class InboxMessageRequest
    {
        public int maxResult { get; set; }
        public string? fromMessageId { get; set; }
    }
}
