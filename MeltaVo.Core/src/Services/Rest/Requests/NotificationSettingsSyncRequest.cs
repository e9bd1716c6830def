/*
 * Notification settings sync body wrapping one settings object. The settings hold an enabled flag,
 * three time-of-day flags, and lists of notification identifiers marked disabled or enabled. Lists
 * that are not set stay null.
 */
namespace MeltaVo.Core.Services.Rest.Requests
{
    public class NotificationSettingsSyncRequest
    {
        public NotificationSettingsJson? notificationSettings { get; set; }
    }

    public class NotificationSettingsJson
	{
        public bool notificationsEnabled { get; set; }
        public bool notificationsAtDay { get; set; }
		public bool notificationsInEvening { get; set; }
		public bool notificationsAtNight { get; set; }
		public List<string>? disabledNotificationIdentifiers { get; set; }
		public List<string>? enabledNotificationIdentifiers { get; set; }
	}
}
