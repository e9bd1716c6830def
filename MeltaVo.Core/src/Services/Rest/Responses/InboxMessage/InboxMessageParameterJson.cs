/*
 * One name-value parameter of an inbox message.
 */
namespace MeltaVo.Core.Services.Rest.Responses.InboxMessage
{
    public class InboxMessageParameterJson
    {
        public string name { get; set; }
        public string value { get; set; }
    }
}
