/*
 * Lists the identifiers of the inbox messages for the received call.
 */
namespace MeltaVo.Core.Services.Rest.Requests.InboxMessage
{
    public class InboxMessageReceivedRequest
    {
        public List<string>? messageIdentifiers { get; set; }
    }
}
