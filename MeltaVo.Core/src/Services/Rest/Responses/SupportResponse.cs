/*
 * Extends BaseResponse with a list of QuestionJson entries. Each question has a flow id and code,
 * message text, an ActionType and a list of UserReply options, which carry the same fields plus
 * actionText.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MeltaVo.Core.Services.Rest.Responses
{
    public class SupportResponse : BaseResponse
    {
        public List<QuestionJson> questions { get; set; }

        public SupportResponse()
        {
        }
    }

    public class QuestionJson
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int flowId { get; set; }
        public string flowCode { get; set; }
        public string messageText { get; set; }
        public ActionType actionType { get; set; }
        public List<UserReply> userReplies { get; set; }
    }

    public class UserReply
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int flowId { get; set; }
        public string flowCode { get; set; }
        public string messageText { get; set; }
        public ActionType actionType { get; set; }
        public string actionText { get; set; }
    }

    /// <summary>
    /// Its actionType property shares the class name, so code reads it as
    /// question.actionType.actionType.
    /// </summary>
    public class ActionType
    {
        public string actionType { get; set; }
        public string url { get; set; }
    }
}
