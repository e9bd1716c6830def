/*
 * One home message: id, type, date string and a list of name-value parameters.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Services.Rest.Responses.HomeMessage
{
    public class HomeMessageJson
    {
        public List<HomeMessageParameterJson> parameters { get; set; }
        public string messageId { get; set; }
        public string messageType { get; set; }
        public string date { get; set; }
    }
}
