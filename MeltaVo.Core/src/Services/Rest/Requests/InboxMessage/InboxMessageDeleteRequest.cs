/*
 * Lists the identifiers of the inbox messages for the delete call.
 */
namespace MeltaVo.Core.Services.Rest.Requests.InboxMessage
{
    public class InboxMessageDeleteRequest
    {
        public List<string>? messageIdentifiers { get; set; }
    }
}
