// Stands in for the Android part of Plugin.PushNotification (PushNotificationManager): there is no push service here.
// Initialize, run once per start of the app's process, records the settings; ProcessIntent hands the data of an intent that came from a tapped notification
// (it carries the message id extra that the push service sets) to CrossPushNotification as an opened notification.
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Plugin.PushNotification
{
    public static class PushNotificationManager
    {
        /// <summary>The extra the push service puts on the intent of a tapped notification.</summary>
        public const string MessageIdKey = "google.message_id";

        public static string DefaultNotificationChannelId { get; set; } = "PushNotificationChannel";

        public static string DefaultNotificationChannelName { get; set; } = "General";

        public static bool IsInitialized { get; private set; }

        public static void Initialize(Context context, bool resetToken, bool createNotificationChannel = true, bool autoRegistration = true)
        {
            CrossPushNotification.Device.Reset();
            IsInitialized = true;
        }

        public static void ProcessIntent(Activity activity, Intent intent, bool clearNotification = true)
        {
            var extras = intent?.Extras;
            if (extras == null || !extras.ContainsKey(MessageIdKey)) return;
            var data = new Dictionary<string, object>();
            foreach (var key in extras.KeySet())
                data[key] = extras.Get(key)?.ToString();
            CrossPushNotification.Device.OpenNotification(data);
        }
    }
}
