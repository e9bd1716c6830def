/*
 * Reads a badge number from a push notification's data and mirrors it on the launcher icon through
 * ShortcutBadger. When the count is missing or not positive, it clears the notifications on screen
 * instead. SetBadgeCount applies positive counts; otherwise it removes both the badge and all
 * shown notifications. ClearBadgeCount routes through it with zero. Cancelling notifications is
 * posted to the main thread and needs a current activity.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Microsoft.Maui.ApplicationModel;
using MeltaVo.Core.Code.Common.Services.BadgeCount;
using MeltaVo.Core.Utils;
using XamarinShortcutBadger;

namespace MeltaVo.Droid.Code.Common.Services.BadgeCount
{
    public class BadgeCountService : IBadgeCountService
    {
        #region IBadgeCountService

        public async Task SetBadgeCountForReceivedNotification(IDictionary<string, object> data)
        {
            if (data == null)
            {
                return;
            }
                        
            // Keys are checked in this order and the first one present wins, so a top-level
            // "badge" entry takes precedence even when its value is null, which then leaves the
            // count at -1.
            var badgeCountKeys = new[] { "badge", "gcm.notification.badge"};

            int badgeCount = -1;
            string badge = null;

            if (data.Count > 0)
            {
                foreach (var key in badgeCountKeys)
                {
                    if (data.ContainsKey(key))
                    {
                        badge = data[key]?.ToString();
                        break;
                    }
                }
            }

            if (badge != null)
            {
                badgeCount = NumberUtils.ParseInt(badge);
            }

            // A missing key, a null value or a parsed value of zero or less only cancels shown
            // notifications and leaves the launcher badge as it was. For example "3" sets a badge
            // of 3, while "0" just clears notifications.
            if (badgeCount <= 0)
            {
                // Remove display notifications
                RemoveAllNotifications();
                return;
            }

            await this.SetBadgeCount(badgeCount);
        }

        /// <summary>
        /// Completes synchronously; exceptions from the launcher badge calls are caught and logged
        /// so they do not reach the caller.
        /// </summary>
        public Task SetBadgeCount(int badgeCount)
        {
            try
            {
                if (badgeCount > 0)
                {
                    // Set the badge count to the specified number.
                    ShortcutBadger.ApplyCount(Application.Context, badgeCount);
                    
                }
                else
                {
                    // A badge count of zero has the same effect as clearing the badge count.
                    ShortcutBadger.RemoveCount(Application.Context);
                    RemoveAllNotifications();
                }
            }
            catch (Exception exc)
            {
                LogTrace.TaggedTrace("BadgeCountService", "SetBadgeCount exception", exc);
            }
            return Task.CompletedTask;
        }

        public Task ClearBadgeCount()
        {
            // Setting the badge count to zero removes the notification badge.
            return this.SetBadgeCount(0);
        }

        #endregion

        #region Private Methods

        private void RemoveAllNotifications()
        {
            // The work is posted rather than run inline, so this method returns before the
            // notifications are cancelled; with no current activity nothing is cancelled.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                var currentActivity = Platform.CurrentActivity;
                if (currentActivity == null) return;
                var mNotificationManager = currentActivity.GetSystemService(Context.NotificationService);
                if (mNotificationManager is NotificationManager xNotificationManager)
                {
                    xNotificationManager.CancelAll();
                }
            });
        }

        #endregion

    }
}
