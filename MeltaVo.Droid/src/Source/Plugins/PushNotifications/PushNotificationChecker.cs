/*
 * Reports whether notifications are enabled for the app by asking NotificationManagerCompat on
 * each call, so a change in the system settings shows up the next time it is called.
 */
using Android.App;
using AndroidX.Core.App;
using MeltaVo.Core.Plugins.PushNotifications;

namespace MeltaVo.Droid.Source.Plugins.PushNotifications
{
    public class PushNotificationChecker : IPushNotificationChecker
    {
        public bool IsPushNotificationEnabled()
        {
            NotificationManagerCompat notificationMannager = NotificationManagerCompat.From(Application.Context);

            return notificationMannager.AreNotificationsEnabled();
        }
    }
}
