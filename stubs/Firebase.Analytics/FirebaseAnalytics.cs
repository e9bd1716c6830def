// Stands in for Firebase.Analytics (FirebaseAnalytics): the analytics service is not reachable here; events and user
// properties are kept in memory (a plain stand-in) so they can be looked at.
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace Firebase.Analytics
{
    public sealed class FirebaseAnalytics : Java.Lang.Object
    {
        private static FirebaseAnalytics _instance;

        private FirebaseAnalytics() { }

        public static FirebaseAnalytics GetInstance(Context context) => _instance ??= new FirebaseAnalytics();

        public long SessionTimeoutDuration { get; private set; }

        public List<(string Name, Bundle Parameters)> LoggedEvents { get; } = new List<(string, Bundle)>();

        public Dictionary<string, string> UserProperties { get; } = new Dictionary<string, string>();

        public void SetSessionTimeoutDuration(long milliseconds) => SessionTimeoutDuration = milliseconds;

        public void LogEvent(string name, Bundle parameters)
        {
            lock (LoggedEvents) LoggedEvents.Add((name, parameters));
        }

        public void SetUserProperty(string name, string value)
        {
            lock (UserProperties) UserProperties[name] = value;
        }
    }
}
