/*
 * Messenger message carrying a badge count set at construction. The value passes through
 * unchanged, with no range check.
 */
using MvvmCross.Plugin.Messenger;

namespace MeltaVo.Core.Code.Main.Messages
{
    public class MainViewModelChangeBadgeCountMessage : MvxMessage
    {
        public int BadgeCount { get; private set; }

        public MainViewModelChangeBadgeCountMessage(object sender, int badgeCount) : base(sender)
        {
            BadgeCount = badgeCount;
        }
    }
}
