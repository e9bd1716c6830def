// Stands in for Plugin.PushNotification (CrossPushNotification, IPushNotification and its event arguments): there is
// no push service here, so no token is handed out; a test raises opened through the Device object.
using System;
using System.Collections.Generic;

namespace Plugin.PushNotification
{
    public class PushNotificationTokenEventArgs : EventArgs
    {
        public string Token { get; }
    }

    public class PushNotificationDataEventArgs : EventArgs
    {
        public IDictionary<string, object> Data { get; }
    }

    public enum NotificationCategoryType { Default, Custom, Dismiss }

    public class PushNotificationResponseEventArgs : EventArgs
    {
        public PushNotificationResponseEventArgs(IDictionary<string, object> data, string identifier = "", NotificationCategoryType type = NotificationCategoryType.Default)
        {
            Data = data;
            Identifier = identifier;
            Type = type;
        }

        public IDictionary<string, object> Data { get; }
        public string Identifier { get; }
        public NotificationCategoryType Type { get; }
    }

    public delegate void PushNotificationTokenEventHandler(object source, PushNotificationTokenEventArgs e);

    public delegate void PushNotificationDataEventHandler(object source, PushNotificationDataEventArgs e);

    public delegate void PushNotificationResponseEventHandler(object source, PushNotificationResponseEventArgs e);

    public interface IPushNotification
    {
        string Token { get; }

        event PushNotificationTokenEventHandler OnTokenRefresh;

        event PushNotificationDataEventHandler OnNotificationReceived;

        event PushNotificationResponseEventHandler OnNotificationOpened;
    }

    /// <summary>The device's push registration as a test drives it.</summary>
    public class DevicePushNotification : IPushNotification
    {
        public string Token { get; private set; }

        public event PushNotificationTokenEventHandler OnTokenRefresh;

        public event PushNotificationDataEventHandler OnNotificationReceived;

        public event PushNotificationResponseEventHandler OnNotificationOpened;

        /// <summary>Acts as the user tapping a notification; raises OnNotificationOpened.</summary>
        public void OpenNotification(IDictionary<string, object> data)
        {
            OnNotificationOpened?.Invoke(this, new PushNotificationResponseEventArgs(data ?? new Dictionary<string, object>()));
        }
    }

    public static class CrossPushNotification
    {
        public static DevicePushNotification Device { get; } = new DevicePushNotification();

        private static IPushNotification _current;

        public static IPushNotification Current
        {
            get => _current ?? Device;
            set => _current = value;
        }
    }
}
