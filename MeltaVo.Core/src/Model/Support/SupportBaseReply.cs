/*
 * Abstract base for support replies, holding the flow id, message text, action type and URL that
 * each reply type shares; only subclasses can be created.
 */
using MeltaVo.Core.Model.Support.Enums;

namespace MeltaVo.Core.Model.Support
{
    public abstract class SupportBaseReply
    {
        public int FlowId { get; set; }
        
        public string GACode { get; set; }
        
        public string MessageText { get; set; }
        
        public SupportActionType ActionType { get; set; }
        
        public string Url { get; set; }
    }
}
