/*
 * Support chat message marked as ConversationItemType.Message on construction. It adds a flow id,
 * a text and a user type, and changing any of these also sets HasBeenUpdated.
 */
using MeltaVo.Core.Model.Support.Enums;

namespace MeltaVo.Core.Model.Support
{
    public class SupportMessage : SupportConversationItem
    {
        private int flowId;
        private string messageText;
        private SupportUserType userType;

        public SupportMessage() : base()
        {
            // Set here because the base class setter is protected.
            ConversationItemType = ConversationItemType.Message;
        }

        public int FlowId
        {
            get => flowId;
            set
            {
                if (flowId != value)
                    HasBeenUpdated = true;
                flowId = value;
            }
        }

        public string MessageText
        {
            get => messageText;
            set
            {
                // String != compares contents, so assigning equal text leaves the flag untouched.
                if (messageText != value)
                    HasBeenUpdated = true;
                messageText = value;
            }
        }

        public SupportUserType UserType
        {
            get => userType;
            set
            {
                if (userType != value)
                    HasBeenUpdated = true;
                userType = value;
            }
        }

        /// <summary>
        /// Action, HasAction and GACode are plain properties, and changing them does not set
        /// HasBeenUpdated.
        /// </summary>
        public SupportAction Action{ get; set; }

        public bool HasAction { get; set; }

        public string GACode { get;  set; } 
    }
}
