/*
 * Carries a badge count, fixed at construction and read-only afterwards.
 */
namespace MeltaVo.Core.ViewModels.Main.Events
{
    public class BadgeCountChangedEventArgs
    {
        public BadgeCountChangedEventArgs(int badgeCount)
        {
            BadgeCount = badgeCount;
        }

        public int BadgeCount { get; private set; }
    }
}
