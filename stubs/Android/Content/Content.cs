// Stands in for Mono.Android's Android.Content: Context/ContextWrapper (resources, system services, shared preferences
// in a file under MELTAVO_DATA_DIR, StartActivity through the host's activity stack), Intent with extras,
// BroadcastReceiver, IntentFilter, ComponentName, ContentResolver, dialog interfaces.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0, WorldReadable = 1, WorldWriteable = 2, Append = 32768, MultiProcess = 4 }

    [Flags]
    public enum ActivityFlags
    {
        None = 0, GrantReadUriPermission = 1, GrantWriteUriPermission = 2, NoHistory = 0x40000000, SingleTop = 0x20000000,
        NewTask = 0x10000000, MultipleTask = 0x08000000, ClearTop = 0x04000000, ForwardResult = 0x02000000,
        ExcludeFromRecents = 0x00800000, BroughtToFront = 0x00400000, ReorderToFront = 0x00020000, NoAnimation = 0x00010000,
        ClearTask = 0x00008000, TaskOnHome = 0x00004000,
    }

    public interface IComponentCallbacks { void OnLowMemory(); }
    public interface IComponentCallbacks2 : IComponentCallbacks { }

    public interface IDialogInterface
    {
        void Cancel();
        void Dismiss();
    }

    public enum DialogButtonType { Negative = -2, Neutral = -3, Positive = -1 }

    public interface IDialogInterfaceOnClickListener { }
    public interface IDialogInterfaceOnDismissListener { void OnDismiss(IDialogInterface dialog); }
    public interface IDialogInterfaceOnCancelListener { void OnCancel(IDialogInterface dialog); }

    /// <summary>
    /// The context: resources, services, preferences and activity start. Every context answers from the one host
    /// (AndroidHost); a wrapper hands on to its base context where it has one.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string CameraService = "camera";
        public const string ClipboardService = "clipboard";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string VibratorService = "vibrator";
        public const string WindowService = "window";

        protected Context() { }
        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual Resources Resources => Resources.System;
        /// <summary>The context's theme: the application theme from the manifest (activities: their [Activity(Theme)]).</summary>
        public virtual Resources.Theme Theme => _theme ??= Resources.ThemeFor(ThemeStyleName());
        Resources.Theme _theme;
        internal virtual string ThemeStyleName() => StyleName(AndroidHost.Manifest.ApplicationTheme);
        internal static string StyleName(string themeRef) => themeRef == null ? null : themeRef.StartsWith("@style/") ? themeRef.Substring(7) : themeRef.StartsWith("@") ? null : themeRef;
        public virtual string PackageName => AndroidHost.Manifest.Package;
        public virtual PackageManager PackageManager => PackageManager.Instance;
        public virtual ApplicationInfo ApplicationInfo => PackageManager.GetApplicationInfo(PackageName, PackageInfoFlags.MetaData);
        public virtual Context ApplicationContext => (Context)AndroidHost.Application ?? this;
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;

        public TypedArray ObtainStyledAttributes(int resid, int[] attrs) => TypedArray.Obtain(this, null, attrs, 0, resid);
        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs) => TypedArray.Obtain(this, set, attrs, 0, 0);
        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => TypedArray.Obtain(this, set, attrs, defStyleAttr, defStyleRes);

        public virtual Java.Lang.Object GetSystemService(string name) => SystemServices.Get(this, name);

        /// <summary>
        /// The mode argument is ignored, so every mode opens the same file; Android throws a
        /// SecurityException for the world-readable and world-writeable modes from API 24.
        /// </summary>
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);

        public virtual void StartActivity(Intent intent) => ActivityThread.Start(intent, this as Activity);
        /// <summary>
        /// The options bundle is ignored here, while Android applies the given activity options.
        /// </summary>
        public virtual void StartActivity(Intent intent, Bundle options) => ActivityThread.Start(intent, this as Activity);
    }

    public class ContextWrapper : Context
    {
        Context _base;
        public ContextWrapper(Context @base) { _base = @base; }
        protected ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context BaseContext => _base;
        protected virtual void AttachBaseContext(Context @base) { _base = @base; }
        internal void AttachBase(Context @base) => AttachBaseContext(@base);

        public override Resources Resources => _base?.Resources ?? base.Resources;
        public override Context ApplicationContext => _base?.ApplicationContext ?? base.ApplicationContext;
        public override Java.Lang.Object GetSystemService(string name) => base.GetSystemService(name);
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
        public ComponentName(Context pkg, Type cls) : this(pkg?.PackageName, cls.FullName) { Type = cls; }
        public string PackageName { get; }
        public string ClassName { get; }
        internal Type Type { get; }
        public string FlattenToString() => PackageName + "/" + ClassName;
        public override string ToString() => "ComponentInfo{" + FlattenToString() + "}";
    }

    /// <summary>An intent: action, data, type, categories, flags, extras and the component class it names.</summary>
    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        readonly HashSet<string> _categories = new HashSet<string>();
        Bundle _extras;

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); }
        public Intent(Intent o)
        {
            if (o == null) return;
            Action = o.Action; Data = o.Data; Type = o.Type; Flags = o.Flags; Component = o.Component;
            foreach (var c in o._categories) _categories.Add(c);
            if (o._extras != null) _extras = new Bundle(o._extras);
        }

        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public ComponentName Component { get; private set; }
        public Bundle Extras => _extras == null ? null : new Bundle(_extras);
        internal Type ComponentType => Component?.Type;

        Bundle E => _extras ??= new Bundle();

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; Type = null; return this; }
        /// <summary>
        /// Data is left as it was; Android's setType clears any data set earlier.
        /// </summary>
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { _categories.Add(category); return this; }
        public bool HasCategory(string category) => _categories.Contains(category);
        internal IEnumerable<string> Categories => _categories;
        public Intent SetClass(Context packageContext, Type cls) { Component = new ComponentName(packageContext, cls); return this; }

        public Intent PutExtra(string name, string value) { E.PutString(name, value); return this; }
        public Intent PutExtra(string name, bool value) { E.PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, int value) { E.PutInt(name, value); return this; }
        public Intent PutExtra(string name, Bundle value) { E.PutBundle(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { E.PutParcelable(name, value); return this; }
        public Intent PutExtras(Bundle extras) { if (extras != null) E.PutAll(extras); return this; }

        public bool HasExtra(string name) => _extras?.ContainsKey(name) == true;
        public string GetStringExtra(string name) => _extras?.GetString(name);
        public bool GetBooleanExtra(string name, bool defaultValue) => _extras == null ? defaultValue : _extras.GetBoolean(name, defaultValue);
        public Bundle GetBundleExtra(string name) => _extras?.GetBundle(name);

        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);

        public int DescribeContents() => 0;
        public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags) => dest.WriteParcelable(this, flags);

        public override string ToString() => "Intent { " + (Action != null ? "act=" + Action + " " : "") + (Data != null ? "dat=" + Data + " " : "")
            + (Component != null ? "cmp=" + Component.ClassName + " " : "") + (_extras != null ? "(has extras) " : "") + "}";
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> _actions = new List<string>();
        public IntentFilter() { }
        public IntentFilter(string action) { _actions.Add(action); }
        public bool Matches(Intent intent) => intent.Action != null && _actions.Contains(intent.Action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver() { }
        protected BroadcastReceiver(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public string Permission { get; set; }
        public string Process { get; set; }
    }

    public abstract class ContentProvider : Java.Lang.Object
    {
        public Context Context { get; internal set; }
    }

    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();
    }

    public class ClipboardManager : Java.Lang.Object
    {
    }

    public interface ISharedPreferences
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesOnSharedPreferenceChangeListener
    {
        void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor Clear();
        bool Commit();
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
    }

    /// <summary>Shared preferences kept in $MELTAVO_DATA_DIR/shared_prefs/&lt;name&gt;.json.</summary>
    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> _open = new Dictionary<string, SharedPreferences>();
        readonly string _path;
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> _listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();

        SharedPreferences(string path) { _path = path; Load(); }

        static string PathFor(string name)
        {
            var dir = Path.Combine(AndroidHost.DataDirectory, "shared_prefs");
            Directory.CreateDirectory(dir);
            foreach (var c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
            return Path.Combine(dir, name + ".json");
        }

        internal static ISharedPreferences Get(string name)
        {
            var path = PathFor(name ?? "default");
            lock (_open)
            {
                if (!_open.TryGetValue(path, out var p)) _open[path] = p = new SharedPreferences(path);
                return p;
            }
        }

        void Load()
        {
            if (!File.Exists(_path)) return;
            try
            {
                using var doc = JsonDocument.Parse(File.ReadAllText(_path));
                foreach (var p in doc.RootElement.EnumerateObject())
                {
                    var type = p.Value.GetProperty("t").GetString();
                    var v = p.Value.GetProperty("v");
                    _values[p.Name] = type switch
                    {
                        "b" => v.GetBoolean(),
                        "i" => v.GetInt32(),
                        "l" => v.GetInt64(),
                        "f" => v.GetSingle(),
                        "set" => (object)v.EnumerateArray().Select(x => x.GetString()).ToList(),
                        _ => v.GetString(),
                    };
                }
            }
            catch (Exception e) { Log.Warn("SharedPreferences", _path + ": " + e.Message); }
        }

        void Save()
        {
            var dict = new Dictionary<string, object>();
            lock (_values)
            {
                foreach (var kv in _values)
                {
                    var t = kv.Value switch { bool _ => "b", int _ => "i", long _ => "l", float _ => "f", ICollection<string> _ => "set", _ => "s" };
                    dict[kv.Key] = new Dictionary<string, object> { ["t"] = t, ["v"] = kv.Value };
                }
            }
            var tmp = _path + ".tmp";
            // one writer at a time: an app started again in the same process may still hold an older instance of the same file
            lock (SaveLock)
            {
                File.WriteAllText(tmp, JsonSerializer.Serialize(dict, new JsonSerializerOptions { WriteIndented = true }));
                File.Move(tmp, _path, true);
            }
        }

        static readonly object SaveLock = new object();

        /// <summary>
        /// A stored value of another type gives the default here; Android's typed getters throw a
        /// ClassCastException in that case.
        /// </summary>
        T Read<T>(string key, T defValue) { lock (_values) return key != null && _values.TryGetValue(key, out var v) && v is T t ? t : defValue; }

        public IDictionary<string, object> All { get { lock (_values) return new Dictionary<string, object>(_values); } }
        public bool Contains(string key) { lock (_values) return key != null && _values.ContainsKey(key); }
        public ISharedPreferencesEditor Edit() => new Editor(this);
        public bool GetBoolean(string key, bool defValue) => Read(key, defValue);
        public int GetInt(string key, int defValue) => Read(key, defValue);
        public long GetLong(string key, long defValue) => Read(key, defValue);
        public string GetString(string key, string defValue) => Read(key, defValue);

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences _owner;
            readonly Dictionary<string, object> _changes = new Dictionary<string, object>();
            bool _clear;
            static readonly object Removed = new object();
            public Editor(SharedPreferences owner) { _owner = owner; }
            ISharedPreferencesEditor Put(string key, object value) { _changes[key] = value; return this; }
            public ISharedPreferencesEditor Clear() { _clear = true; return this; }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => value == null ? Remove(key) : Put(key, value);
            public ISharedPreferencesEditor Remove(string key) { _changes[key] = Removed; return this; }
            public bool Commit()
            {
                var changed = new List<string>();
                lock (_owner._values)
                {
                    if (_clear) _owner._values.Clear();
                    foreach (var kv in _changes)
                    {
                        // Nothing in this stub adds to _listeners, so the loop after Save notifies
                        // no one.
                        if (kv.Value == Removed) _owner._values.Remove(kv.Key); else _owner._values[kv.Key] = kv.Value;
                        changed.Add(kv.Key);
                    }
                }
                _changes.Clear();
                _owner.Save();
                List<ISharedPreferencesOnSharedPreferenceChangeListener> listeners;
                lock (_owner._listeners) listeners = _owner._listeners.ToList();
                foreach (var key in changed) foreach (var l in listeners) l.OnSharedPreferenceChanged(_owner, key);
                // This returns true whenever it is reached; a failed write throws out of Save
                // instead of returning false as Android does.
                return true;
            }
        }
    }

    /// <summary>Answers GetSystemService with the stand-in managers.</summary>
    static class SystemServices
    {
        static readonly Dictionary<string, Java.Lang.Object> _services = new Dictionary<string, Java.Lang.Object>();

        internal static Java.Lang.Object Get(Context context, string name)
        {
            if (name == Context.LayoutInflaterService) return LayoutInflater.From(context);
            lock (_services)
            {
                if (_services.TryGetValue(name, out var s)) return s;
                s = name switch
                {
                    Context.InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
                    Context.NotificationService => new NotificationManager(),
                    Context.LocationService => new Android.Locations.LocationManager(),
                    Context.CameraService => new Android.Hardware.Camera2.CameraManager(),
                    Context.WindowService => new WindowManagerImpl(),
                    Context.ClipboardService => new ClipboardManager(),
                    Context.VibratorService => new Vibrator(),
                    _ => null,
                };
                if (s != null) _services[name] = s;
                return s;
            }
        }
    }
}
