/*
 * Base for support conversation items. The Id and State setters set HasBeenUpdated only when the
 * value actually changes, and nothing here clears it, so callers reset it after acting on an
 * update.
 */
using MeltaVo.Core.Model.Support.Enums;

namespace MeltaVo.Core.Model.Support
{
    public class SupportConversationItem
    {
        private int id;
        private SupportState state;

        public ConversationItemType ConversationItemType { get; protected set; }

        public int Id
        {
            get => id;
            set
            {
                if (id != value)
                    HasBeenUpdated = true;
                id = value;
            }
        }

        public bool HasBeenUpdated { get; set; }

        /// <summary>
        /// Overrides must keep the change check, or HasBeenUpdated will no longer reflect real
        /// changes.
        /// </summary>
        public virtual SupportState State
        {
            get => state;
            set
            {
                if (state != value)
                    HasBeenUpdated = true;
                state = value;
            }
        }

        public bool IsDummy { get; set; }
    }
}
