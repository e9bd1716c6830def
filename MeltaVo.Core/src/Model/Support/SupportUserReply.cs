/*
 * Reply data for the support chat: a reply with an action text and an overflow flag, and a button
 * carrying a flow id and a click command.
 */
using MvvmCross.Commands;

namespace MeltaVo.Core.Model.Support
{
    public class SupportUserReply : SupportBaseReply
    {
        public string ActionText { get; set; }
        public bool Overflow { get; set; }
    }

    public class SupportUserReplyButton
    {    
        public int FlowId { get; set; }

        public string ActionText { get; set; }

        public IMvxAsyncCommand<SupportUserReplyButton> ClickCommand { get; set; }
    }
}
