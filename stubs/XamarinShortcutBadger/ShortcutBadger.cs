// Stands in for XamarinShortcutBadger (ShortcutBadger): the unread count on the launcher icon. There is no launcher
// here; the count is kept so it can be read back.
using Android.Content;

namespace XamarinShortcutBadger
{
    public static class ShortcutBadger
    {
        /// <summary>The count the launcher icon would show (0: no badge).</summary>
        public static int Count { get; private set; }

        public static bool ApplyCount(Context context, int badgeCount)
        {
            Count = badgeCount < 0 ? 0 : badgeCount;
            return true;
        }

        public static bool RemoveCount(Context context) => ApplyCount(context, 0);
    }
}
