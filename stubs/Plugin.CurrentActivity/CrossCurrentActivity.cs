// Stands in for Plugin.CurrentActivity: the current (top) activity and its lifecycle events, taken from the Android
// stand-in's activity lifecycle callbacks once Init has registered them with the application.
using System;
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public enum ActivityEvent { Created, Resumed, Paused, Destroyed, SaveInstanceState, Started, Stopped }

    public class ActivityEventArgs : EventArgs
    {
        public ActivityEventArgs(Activity activity, ActivityEvent ev)
        {
            Activity = activity;
            Event = ev;
        }

        public ActivityEvent Event { get; }
        public Activity Activity { get; }
    }

    /// <summary>
    /// The plugin's interface also has AppContext and WaitForActivityAsync, which this stub leaves
    /// out.
    /// </summary>
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }

        event EventHandler<ActivityEventArgs> ActivityStateChanged;

        void Init(Application application);

        void Init(Activity activity, Bundle bundle);
    }

    public class CurrentActivityImplementation : Java.Lang.Object, ICurrentActivity, Application.IActivityLifecycleCallbacks
    {
        private WeakReference<Activity> _activity = new WeakReference<Activity>(null);
        private Application _application;

        public Activity Activity
        {
            get => _activity.TryGetTarget(out var a) ? a : null;
            set => _activity.SetTarget(value);
        }

        public event EventHandler<ActivityEventArgs> ActivityStateChanged;

        public void Init(Application application)
        {
            if (application == null || ReferenceEquals(application, _application)) return;
            _application?.UnregisterActivityLifecycleCallbacks(this);
            _application = application;
            application.RegisterActivityLifecycleCallbacks(this);
        }

        public void Init(Activity activity, Bundle bundle)
        {
            Init(activity?.Application);
            Activity = activity;
        }

        private void Raise(Activity activity, ActivityEvent ev) => ActivityStateChanged?.Invoke(this, new ActivityEventArgs(activity, ev));

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState) { Activity = activity; Raise(activity, ActivityEvent.Created); }
        public void OnActivityStarted(Activity activity) { Activity = activity; Raise(activity, ActivityEvent.Started); }
        public void OnActivityResumed(Activity activity) { Activity = activity; Raise(activity, ActivityEvent.Resumed); }
        public void OnActivityPaused(Activity activity) { Activity = activity; Raise(activity, ActivityEvent.Paused); }
        public void OnActivityStopped(Activity activity) => Raise(activity, ActivityEvent.Stopped);
        public void OnActivitySaveInstanceState(Activity activity, Bundle outState) => Raise(activity, ActivityEvent.SaveInstanceState);

        public void OnActivityDestroyed(Activity activity)
        {
            if (ReferenceEquals(Activity, activity)) Activity = null;
            Raise(activity, ActivityEvent.Destroyed);
        }
    }

    public static class CrossCurrentActivity
    {
        private static readonly Lazy<ICurrentActivity> _implementation = new Lazy<ICurrentActivity>(() => new CurrentActivityImplementation());

        public static ICurrentActivity Current => _implementation.Value;
    }
}
