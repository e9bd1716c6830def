/*
 * Lists the identifiers of the inbox messages for the read call.
 */
namespace MeltaVo.Core.Services.Rest.Requests.InboxMessage
{
    public class InboxMessageReadRequest
    {
        public List<string>? messageIdentifiers { get; set; }
    }
}
