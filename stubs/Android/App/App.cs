// Stands in for Mono.Android's Android.App: Application (activity lifecycle callbacks), Activity (lifecycle run by the
// host's activity stack, content view built by the LayoutInflater, RunOnUiThread on the main looper), dialogs (state
// kept, nothing shown; a date or time picker answers through its positive button), NotificationManager, and the
// [Activity]/[Application]/[IntentFilter] attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    public class Application : ContextWrapper, IComponentCallbacks2
    {
        readonly List<IActivityLifecycleCallbacks> _callbacks = new List<IActivityLifecycleCallbacks>();

        public Application() : base(null) { }
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public static Context Context => AndroidHost.Application;
        public override Context ApplicationContext => this;

        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
        public virtual void OnLowMemory() { }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (_callbacks) _callbacks.Add(callback); }
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (_callbacks) _callbacks.Remove(callback); }

        internal void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            List<IActivityLifecycleCallbacks> list;
            lock (_callbacks) list = _callbacks.ToList();
            foreach (var c in list) call(c);
        }

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    public class Activity : ContextThemeWrapper
    {
        Window _window;
        bool _contentSet;

        public Activity() : base(null) { }
        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        // ---- state ----
        public Intent Intent { get; set; }
        public Application Application => AndroidHost.Application;
        public Window Window => _window ??= new Window(this);
        public IWindowManager WindowManager => Window.WindowManager;
        public View CurrentFocus => Window.CurrentFocus;
        public string Title { get => TitleFormatted?.ToString(); set => TitleFormatted = value == null ? null : new Java.Lang.String(value); }
        public Java.Lang.ICharSequence TitleFormatted { get; set; }
        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;
        public bool IsFinishing { get; internal set; }
        public bool IsDestroyed { get; internal set; }
        /// <summary>
        /// This stub always reports false; on Android, IsChangingConfigurations is true while the
        /// activity is being destroyed to be re-created for a configuration change.
        /// </summary>
        public bool IsChangingConfigurations => false;
        public bool IsTaskRoot { get { var list = AndroidHost.Activities; return list.Count > 0 && list[0] == this; } }
        /// <summary>
        /// This stub always gives null; on Android, Parent returns the containing activity when
        /// this one is an embedded child.
        /// </summary>
        public Activity Parent => null;
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public Result ResultCode { get; private set; } = Result.Canceled;
        public Intent ResultData { get; private set; }
        internal Activity CallerActivity;
        internal int RequestCode = -1;
        internal ActivityState State;
        internal enum ActivityState { Initialized, Created, Started, Resumed, Paused, Stopped, Destroyed }

        /// <summary>The pending transition asked for by OverridePendingTransition (enter, exit anim ids).</summary>
        public (int enter, int exit) LastPendingTransition { get; private set; }

        // ---- lifecycle (run by the host's activity stack) ----
        protected virtual void OnCreate(Bundle savedInstanceState) => Application?.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() => Application?.Dispatch(c => c.OnActivityStarted(this));
        protected virtual void OnRestart() { }
        protected virtual void OnResume() => Application?.Dispatch(c => c.OnActivityResumed(this));
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() => Application?.Dispatch(c => c.OnActivityPaused(this));
        protected virtual void OnStop() => Application?.Dispatch(c => c.OnActivityStopped(this));
        protected virtual void OnDestroy() => Application?.Dispatch(c => c.OnActivityDestroyed(this));
        protected virtual void OnSaveInstanceState(Bundle outState) => Application?.Dispatch(c => c.OnActivitySaveInstanceState(this, outState));
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnAttachedToWindow() { }
        public virtual void OnDetachedFromWindow() { }
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual void OnContentChanged() { }
        public virtual void OnUserInteraction() { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual bool OnTouchEvent(MotionEvent e) => false;
        /// <summary>
        /// This stub calls OnBackPressed as soon as the Back key goes down. Android's Activity only
        /// starts tracking the key on the down event and calls OnBackPressed on the matching
        /// key-up.
        /// </summary>
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) { if (keyCode == Keycode.Back) { OnBackPressed(); return true; } return false; }
        /// <summary>
        /// This stub's OnKeyUp never reacts to Back. On Android this is where a tracked,
        /// uncancelled Back press reaches OnBackPressed, so an override that relies on that path is
        /// not exercised here.
        /// </summary>
        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) => false;

        internal void PerformCreate(Bundle b) { State = ActivityState.Created; IsDestroyed = false; OnCreate(b); HostStateChanged(); OnPostCreate(b); }
        /// <summary>Called after each lifecycle step (fragment hosts move their fragments along).</summary>
        internal virtual void HostStateChanged() { }
        internal void PerformStart() { State = ActivityState.Started; OnStart(); HostStateChanged(); }
        internal void PerformRestart() { if (State != ActivityState.Stopped) return; OnRestart(); PerformStart(); }
        internal void PerformResume()
        {
            State = ActivityState.Resumed;
            OnResume();
            HostStateChanged();
            OnPostResume();
            var decor = (DecorView)Window.DecorView;
            if (!decor.IsAttachedToWindow) { decor.Attach(); OnAttachedToWindow(); }
            OnWindowFocusChanged(true);
            AndroidHost.Trace("screen: " + GetType().FullName);
            AndroidHost.RaiseActivityResumed(this);
        }
        internal void PerformPause() { if (State != ActivityState.Resumed) return; State = ActivityState.Paused; OnWindowFocusChanged(false); HostStateChanged(); OnPause(); }
        internal void PerformStop() { if (State == ActivityState.Stopped || State == ActivityState.Destroyed) return; OnSaveInstanceState(new Bundle()); State = ActivityState.Stopped; HostStateChanged(); OnStop(); }
        internal void PerformDestroy()
        {
            if (State == ActivityState.Destroyed) return;
            State = ActivityState.Destroyed;
            HostStateChanged();
            var decor = (DecorView)Window.DecorView;
            if (decor.IsAttachedToWindow) { decor.Detach(); OnDetachedFromWindow(); }
            OnDestroy();
            IsDestroyed = true;
        }
        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        // ---- content ----
        public virtual void SetContentView(int layoutResID)
        {
            var content = ((DecorView)Window.DecorView).Content;
            content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, content, true);
            _contentSet = true;
            OnContentChanged();
        }
        public virtual void SetContentView(View view)
        {
            var content = ((DecorView)Window.DecorView).Content;
            content.RemoveAllViews();
            content.AddView(view, view.LayoutParameters ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            _contentSet = true;
            OnContentChanged();
        }
        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);
        public View FindViewById(int id) => Window.DecorView.FindViewById(id);
        internal override string ThemeStyleName()
        {
            if (ThemeResId != 0) return AndroidHost.Resources.GetEntryName(ThemeResId);
            var attr = GetType().GetCustomAttributes(typeof(ActivityAttribute), true).Cast<ActivityAttribute>().FirstOrDefault();
            return StyleName(attr?.Theme) ?? base.ThemeStyleName();
        }

        // ---- threads ----
        public void RunOnUiThread(Action action)
        {
            if (Looper.IsMainThread && Looper.MainLooper.Thread != null) action();
            else AndroidHost.Post(action);
        }

        // ---- navigation ----
        public virtual void Finish() => ActivityThread.Finish(this);
        /// <summary>
        /// This stub finishes every activity the host holds, including ones above this one.
        /// Android's FinishAffinity finishes this activity and the ones directly below it in the
        /// task that share its affinity.
        /// </summary>
        public void FinishAffinity() { foreach (var a in AndroidHost.Activities.Where(a => a != this)) ActivityThread.Finish(a); ActivityThread.Finish(this); }
        public virtual void OnBackPressed() => Finish();
        /// <summary>
        /// This stub ignores nonRoot and always returns true. On Android, with nonRoot false, the
        /// call moves the task only when this activity is the task's root, and returns false
        /// otherwise.
        /// </summary>
        public bool MoveTaskToBack(bool nonRoot) { Log.Info("Activity", "MoveTaskToBack: the app goes to the background"); AndroidHost.MoveToBackground(); return true; }
        public virtual void StartActivityForResult(Intent intent, int requestCode) => ActivityThread.Start(intent, this, requestCode);
        public void OverridePendingTransition(int enterAnim, int exitAnim) => LastPendingTransition = (enterAnim, exitAnim);

        // ---- input ----
        public virtual bool DispatchTouchEvent(MotionEvent ev)
        {
            if (ev.Action == MotionEventActions.Down) OnUserInteraction();
            return Window.DecorView.DispatchTouchEvent(ev) || OnTouchEvent(ev);
        }
        public virtual bool DispatchKeyEvent(KeyEvent e)
        {
            var focus = CurrentFocus;
            if (focus != null && focus.DispatchKeyEvent(e)) return true;
            return e.Action == KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : OnKeyUp(e.KeyCode, e);
        }

        public override string ToString() => GetType().FullName;
    }

    /// <summary>The host's activity stack: creates activities named by intents and runs their lifecycle on the main looper.</summary>
    public static class ActivityThread
    {
        /// <summary>Intents with no activity class in this process (browser, share, dial ...): recorded, not opened.</summary>
        public static List<Intent> ExternalIntents { get; } = new List<Intent>();

        internal static void Start(Intent intent, Activity caller, int requestCode = -1)
        {
            var copy = new Intent(intent);
            AndroidHost.Post(() => Launch(copy, caller, requestCode));
        }

        static Type Resolve(Intent intent)
        {
            if (intent.ComponentType != null) return intent.ComponentType;
            var name = intent.Component?.ClassName;
            if (name == null) return AndroidHost.Manifest.ActivityFor(intent);
            return ManifestInfo.AllTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && (t.FullName == name
                || t.GetCustomAttributes(typeof(ActivityAttribute), false).Cast<ActivityAttribute>().Any(a => a.Name == name)));
        }

        static void Launch(Intent intent, Activity caller, int requestCode)
        {
            var type = Resolve(intent);
            if (type == null)
            {
                lock (ExternalIntents) ExternalIntents.Add(intent);
                Log.Info("ActivityManager", "no activity in this process for " + intent + " (recorded in ActivityThread.ExternalIntents)");
                return;
            }
            var attr = type.GetCustomAttributes(typeof(ActivityAttribute), true).Cast<ActivityAttribute>().FirstOrDefault();
            var stack = AndroidHost.Activities.Where(a => !a.IsFinishing).ToList();
            var flags = intent.Flags;
            bool singleTask = attr != null && (attr.LaunchMode == LaunchMode.SingleTask || attr.LaunchMode == LaunchMode.SingleInstance);
            bool singleTop = attr != null && attr.LaunchMode == LaunchMode.SingleTop || (flags & ActivityFlags.SingleTop) != 0;

            if ((flags & ActivityFlags.ClearTask) != 0 && (flags & ActivityFlags.NewTask) != 0)
            {
                foreach (var a in stack.AsEnumerable().Reverse()) FinishNow(a, resumeBelow: false);
                stack.Clear();
            }
            else if ((flags & ActivityFlags.ClearTop) != 0 || singleTask)
            {
                var existing = stack.LastOrDefault(a => a.GetType() == type);
                if (existing != null)
                {
                    foreach (var a in stack.Skip(stack.IndexOf(existing) + 1).Reverse()) FinishNow(a, resumeBelow: false);
                    if (singleTask || singleTop)
                    {
                        existing.Intent = intent;
                        if (existing.State != Activity.ActivityState.Resumed) { if (existing.State == Activity.ActivityState.Stopped) existing.PerformRestart(); }
                        existing.PerformNewIntent(intent);
                        if (existing.State != Activity.ActivityState.Resumed) existing.PerformResume();
                        return;
                    }
                    FinishNow(existing, resumeBelow: false);
                    stack = AndroidHost.Activities.Where(a => !a.IsFinishing).ToList();
                }
            }
            else if (singleTop && stack.LastOrDefault()?.GetType() == type)
            {
                var top = stack.Last();
                top.PerformPause();
                top.PerformNewIntent(intent);
                top.PerformResume();
                return;
            }

            var previous = AndroidHost.Activities.LastOrDefault(a => !a.IsFinishing && a.State == Activity.ActivityState.Resumed);
            previous?.PerformPause();

            var activity = (Activity)AndroidHost.CreateInstance(type);
            activity.AttachBase(AndroidHost.Application);
            activity.Intent = intent;
            activity.CallerActivity = requestCode >= 0 ? caller : null;
            activity.RequestCode = requestCode;
            if (attr?.ScreenOrientation != null) activity.RequestedOrientation = attr.ScreenOrientation;
            if (attr?.Label != null) activity.Title = attr.Label;
            lock (AndroidHost._activities) AndroidHost._activities.Add(activity);
            activity.PerformCreate(null);
            if (activity.IsFinishing) { CompleteFinish(activity, previous); return; }
            activity.PerformStart();
            activity.PerformResume();
            // A translucent activity (its theme's windowIsTranslucent) leaves the ones below visible: paused, not stopped.
            if (previous != null && previous != activity && activity.Theme.Items.GetValueOrDefault("android:windowIsTranslucent") != "true")
            {
                foreach (var below in stack) below.PerformStop();
                if (previous.Intent != null && (previous.Intent.Flags & ActivityFlags.NoHistory) != 0 || previous.GetType().GetCustomAttributes(typeof(ActivityAttribute), true).Cast<ActivityAttribute>().Any(a => a.NoHistory))
                    FinishNow(previous, resumeBelow: false);
            }
        }

        static void CompleteFinish(Activity activity, Activity previous)
        {
            activity.PerformDestroy();
            lock (AndroidHost._activities) AndroidHost._activities.Remove(activity);
            if (previous != null && previous.State == Activity.ActivityState.Paused) previous.PerformResume();
        }

        internal static void Finish(Activity activity)
        {
            if (activity.IsFinishing) return;
            activity.IsFinishing = true;
            AndroidHost.Post(() => FinishNow(activity, resumeBelow: true));
        }

        static void FinishNow(Activity activity, bool resumeBelow)
        {
            activity.IsFinishing = true;
            if (activity.State == Activity.ActivityState.Destroyed) return;
            bool wasTop = activity.State == Activity.ActivityState.Resumed;
            activity.PerformPause();
            Activity below = null;
            lock (AndroidHost._activities)
            {
                var i = AndroidHost._activities.IndexOf(activity);
                if (i > 0) below = AndroidHost._activities.Take(i).LastOrDefault(a => !a.IsFinishing);
            }
            if (resumeBelow && wasTop && below != null)
            {
                if (activity.CallerActivity != null && activity.RequestCode >= 0)
                    activity.CallerActivity.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
                if (below.State == Activity.ActivityState.Stopped) below.PerformRestart();
                if (below.State != Activity.ActivityState.Resumed) below.PerformResume();
            }
            activity.PerformStop();
            activity.PerformDestroy();
            lock (AndroidHost._activities) AndroidHost._activities.Remove(activity);
            if (AndroidHost._activities.Count == 0) AndroidHost.Trace("no activity left");
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public ActivityAttribute() { }
        public string Label { get; set; }
        public string Name { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public bool Exported { get; set; }
        public bool NoHistory { get; set; }
        public bool Enabled { get; set; } = true;
        public ScreenOrientation ScreenOrientation { get; set; } = ScreenOrientation.Unspecified;
        public SoftInput WindowSoftInputMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class ApplicationAttribute : Attribute
    {
        public ApplicationAttribute() { }
        public bool Debuggable { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
    }

    public abstract class Service : ContextWrapper
    {
        protected Service() : base(AndroidHost.Application) { }
        public Application Application => AndroidHost.Application;
    }

    /// <summary>A dialog: content view, window and showing state kept; nothing is drawn.</summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        Window _window;
        bool _created;

        public Dialog(Context context) { Context = context; }
        public Dialog(Context context, int themeResId) { Context = context; ThemeResId = themeResId; }
        protected Dialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context { get; }
        public int ThemeResId { get; }
        public Window Window => _window ??= new Window(Context);
        public Activity OwnerActivity { get => _owner ?? Context as Activity; set => _owner = value; }
        Activity _owner;
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public Java.Lang.ICharSequence TitleFormatted { get; private set; }
        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);

        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;
        public event EventHandler ShowEvent;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnStop() { }
        public virtual void OnBackPressed() { if (Cancelable) Cancel(); }
        public virtual void OnAttachedToWindow() { }
        public virtual void OnDetachedFromWindow() { }

        public void SetTitle(string title) => TitleFormatted = title == null ? null : new Java.Lang.String(title);
        public void SetCancelable(bool flag) => Cancelable = flag;
        /// <summary>
        /// The body is empty in this stub, so a touch outside the dialog never cancels it. On
        /// Android, passing true makes such a touch cancel the dialog.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }
        public virtual void SetContentView(int layoutResID) { var content = ((DecorView)Window.DecorView).Content; content.RemoveAllViews(); LayoutInflater.Inflate(layoutResID, content, true); }
        public virtual void SetContentView(View view) { var content = ((DecorView)Window.DecorView).Content; content.RemoveAllViews(); content.AddView(view); }
        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);
        /// <summary>
        /// This stub always returns true and ignores featureId. Android returns whether the feature
        /// is supported and throws if it is requested after the content has been added.
        /// </summary>
        public bool RequestWindowFeature(int featureId) => true;
        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => _dismissListener = listener;
        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => _cancelListener = listener;
        IDialogInterfaceOnDismissListener _dismissListener;
        IDialogInterfaceOnCancelListener _cancelListener;

        public virtual void Show()
        {
            if (IsShowing) return;
            if (!_created) { _created = true; OnCreate(null); }
            OnStart();
            IsShowing = true;
            lock (_showing) _showing.Add(this);
            ((DecorView)Window.DecorView).Attach();
            OnAttachedToWindow();
            AndroidHost.Trace("dialog shown: " + GetType().FullName);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }
        public virtual void Hide() { IsShowing = false; lock (_showing) _showing.Remove(this); }

        static readonly List<Dialog> _showing = new List<Dialog>();
        /// <summary>The dialogs on screen now, oldest first.</summary>
        public static IReadOnlyList<Dialog> Showing { get { lock (_showing) return _showing.ToList(); } }
        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            lock (_showing) _showing.Remove(this);
            ((DecorView)Window.DecorView).Detach();
            OnDetachedFromWindow();
            OnStop();
            _dismissListener?.OnDismiss(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }
        public virtual void Cancel()
        {
            _cancelListener?.OnCancel(this);
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }
    }

    public class AlertDialog : Dialog
    {
        protected AlertDialog(Context context) : base(context) { }
        protected AlertDialog(Context context, int themeResId) : base(context, themeResId) { }
        public string Message { get; private set; }

        Button _positive;
        /// <summary>The dialog's button (DialogButtonType), in its window; a tap on the positive one gives the dialog's answer and closes it.</summary>
        public Button GetButton(int whichButton) => whichButton == (int)DialogButtonType.Positive ? _positive : null;
        protected void SetPositiveAnswer(Action answer)
        {
            _positive = new Button(Context);
            _positive.Click += (sender, e) => { answer(); Dismiss(); };
            ((DecorView)Window.DecorView).Content.AddView(_positive);
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        readonly EventHandler<DateSetEventArgs> _callback;
        public DatePickerDialog(Context context, int theme, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context, theme)
        {
            _callback = callBack;
            DatePicker = new DatePicker(context);
            DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
            SetPositiveAnswer(() => _callback?.Invoke(this, new DateSetEventArgs(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth)));
        }
        public DatePicker DatePicker { get; }
        public void UpdateDate(DateTime date) => DatePicker.UpdateDate(date.Year, date.Month - 1, date.Day);

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DatePicker view, int year, int monthOfYear, int dayOfMonth) { Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
            public int Year { get; } public int MonthOfYear { get; } public int DayOfMonth { get; }
            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth);
        }
    }

    public class TimePickerDialog : AlertDialog
    {
        readonly EventHandler<TimeSetEventArgs> _callback;
        int _hour, _minute;
        /// <summary>
        /// is24HourView is ignored in this stub, since nothing is drawn. On Android it chooses
        /// between the 24-hour and AM/PM clock.
        /// </summary>
        public TimePickerDialog(Context context, int themeResId, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context, themeResId)
        {
            _callback = callBack; _hour = hourOfDay; _minute = minute;
            SetPositiveAnswer(() => _callback?.Invoke(this, new TimeSetEventArgs(_hour, _minute)));
        }
        public void UpdateTime(int hourOfDay, int minuteOfHour) { _hour = hourOfDay; _minute = minuteOfHour; }

        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
            public int HourOfDay { get; } public int Minute { get; }
        }
    }

    /// <summary>
    /// The class body is empty in this stub, so none of Android's Notification fields or constants
    /// are available.
    /// </summary>
    public class Notification : Java.Lang.Object
    {
    }

    /// <summary>Notifications: posted ones are kept (by id) so a test can look; nothing is shown.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        readonly Dictionary<int, Notification> _posted = new Dictionary<int, Notification>();
        public void CancelAll() => _posted.Clear();
    }

}
