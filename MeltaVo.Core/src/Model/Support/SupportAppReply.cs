/*
 * A support reply that carries the list of user replies on top of the shared reply fields.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Model.Support
{
    public class SupportAppReply : SupportBaseReply
    {
        public List<SupportUserReply> UserReplies { get; set; }
    }
}
