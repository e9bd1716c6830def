/*
 * Lists the identifiers of the inbox messages for the unread call.
 */
namespace MeltaVo.Core.Services.Rest.Requests.InboxMessage
{
    public class InboxMessageUnreadRequest
    {
        public List<string>? messageIdentifiers { get; set; }
    }
}
