/*
 * Inbox search with maxResult, a starting message identifier and an optional message type string.
 */
namespace MeltaVo.Core.Services.Rest.Requests.InboxMessage
{
    public class SearchInboxMessagesRequest
    {
        public int maxResult { get; set; }
        public string? fromMessageIdentifier { get; set; }
        public string? messageType { get; set; }
    }
}
