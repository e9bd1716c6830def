/*
 * Notification switches for day, evening, night and all notifications, along with per-message-type
 * switches kept in a dictionary.
 */
using System.Collections.Generic;

namespace MeltaVo.Core.Model.UserSettings
{
	public class NotificationSettingsModel
	{
		public bool AllNotificationsDay;
		public bool AllNotificationsEvening;
		public bool AllNotificationsNight;
		public bool AllNotifications;
		public Dictionary<NotificationSettingsMessageType, bool> MessageTypeNotifications;	

		public NotificationSettingsModel()
		{
			// Creating the dictionary here means it starts empty rather than null, so callers can
			// add entries straight away.
			MessageTypeNotifications = new Dictionary<NotificationSettingsMessageType, bool>();
		}
	}
}
