// Stands in for Plugin.PushNotification (CrossPushNotification, IPushNotification and its event arguments): there is
// no push service here, so no token is handed out. The host delivers a received message through the Device object; an
// opened notification that comes before any handler (a cold start by a tap) is kept for the first one that subscribes.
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
        public PushNotificationDataEventArgs(IDictionary<string, object> data)
        {
            Data = data;
        }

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

    /// <summary>The device's push registration as the host drives it.</summary>
    public class DevicePushNotification : IPushNotification
    {
        private PushNotificationResponseEventHandler _onNotificationOpened;
        private PushNotificationResponseEventArgs _delayedNotificationResponse;

        public string Token { get; private set; }

        public event PushNotificationTokenEventHandler OnTokenRefresh;

        public event PushNotificationDataEventHandler OnNotificationReceived;

        /// <summary>A notification opened while no handler was attached goes to the first handler attached.</summary>
        public event PushNotificationResponseEventHandler OnNotificationOpened
        {
            add
            {
                _onNotificationOpened += value;
                var delayed = _delayedNotificationResponse;
                if (delayed == null) return;
                _delayedNotificationResponse = null;
                _onNotificationOpened?.Invoke(this, delayed);
            }
            remove => _onNotificationOpened -= value;
        }

        /// <summary>Acts as the user tapping a notification; raises OnNotificationOpened, or keeps it until a handler is attached.</summary>
        public void OpenNotification(IDictionary<string, object> data)
        {
            var response = new PushNotificationResponseEventArgs(data ?? new Dictionary<string, object>());
            if (_onNotificationOpened == null) _delayedNotificationResponse = response;
            else _onNotificationOpened(this, response);
        }

        /// <summary>A new process of the app (the host runs several in turn): no handler and no kept notification of an earlier one.</summary>
        internal void Reset()
        {
            OnTokenRefresh = null;
            OnNotificationReceived = null;
            _onNotificationOpened = null;
            _delayedNotificationResponse = null;
        }

        /// <summary>A message the push service delivers while the app runs: raises OnNotificationReceived on the caller's thread.</summary>
        public void ReceiveNotification(IDictionary<string, object> data)
        {
            OnNotificationReceived?.Invoke(this, new PushNotificationDataEventArgs(data ?? new Dictionary<string, object>()));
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
