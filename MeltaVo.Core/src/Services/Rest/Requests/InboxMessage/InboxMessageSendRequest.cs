/*
 * Body that sends a message text to an account identifier.
 */
namespace MeltaVo.Core.Services.Rest.Requests.InboxMessage {
    public class InboxMessageSendRequest {
        public string accountIdentifier { get; set; }
        public string message { get; set; }
    }
}
