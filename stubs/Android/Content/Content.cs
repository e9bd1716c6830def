// Stands in for Mono.Android's Android.Content: Context/ContextWrapper (resources, system services, shared preferences
// in a file under MELTAVO_DATA_DIR, StartActivity through the host's activity stack), Intent with extras, broadcasts
// within the process, IntentFilter, ComponentName, ContentResolver, dialog interfaces.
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

    public interface IComponentCallbacks { void OnConfigurationChanged(Configuration newConfig); void OnLowMemory(); }
    public interface IComponentCallbacks2 : IComponentCallbacks { void OnTrimMemory(TrimMemory level); }
    public enum TrimMemory { Complete = 80, Moderate = 60, Background = 40, UiHidden = 20, RunningCritical = 15, RunningLow = 10, RunningModerate = 5 }

    public interface IDialogInterface
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener { void OnClick(IDialogInterface dialog, int which); }
    public interface IDialogInterfaceOnDismissListener { void OnDismiss(IDialogInterface dialog); }
    public interface IDialogInterfaceOnCancelListener { void OnCancel(IDialogInterface dialog); }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    /// <summary>
    /// The context: resources, services, preferences and activity start. Every context answers from the one host
    /// (AndroidHost); a wrapper hands on to its base context where it has one.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string AccessibilityService = "accessibility";
        public const string ActivityService = "activity";
        public const string AlarmService = "alarm";
        public const string AudioService = "audio";
        public const string CameraService = "camera";
        public const string ClipboardService = "clipboard";
        public const string ConnectivityService = "connectivity";
        public const string DownloadService = "download";
        public const string InputMethodService = "input_method";
        public const string KeyguardService = "keyguard";
        public const string LayoutInflaterService = "layout_inflater";
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string PowerService = "power";
        public const string TelephonyService = "phone";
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
        public virtual Java.IO.File FilesDir => Dir("files");
        public virtual Java.IO.File CacheDir => Dir("cache");
        public virtual Java.IO.File ExternalCacheDir => Dir("external-cache");
        public virtual Java.IO.File GetExternalFilesDir(string type) => Dir(Path.Combine("external-files", type ?? ""));
        public virtual Java.IO.File GetDir(string name, FileCreationMode mode) => Dir("app_" + name);
        public virtual Java.IO.File GetDatabasePath(string name) => new Java.IO.File(Path.Combine(Dir("databases").AbsolutePath, name));
        public virtual Looper MainLooper => Looper.MainLooper;

        static Java.IO.File Dir(string name)
        {
            var path = Path.Combine(AndroidHost.DataDirectory, name);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public Java.Lang.ICharSequence GetText(int resId) => new Java.Lang.String(Resources.GetString(resId));
        public int GetColor(int id) => Resources.GetColor(id, Theme);
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => Resources.GetDrawable(id, Theme);
        public ColorStateList GetColorStateList(int id) => Resources.GetColorStateList(id, Theme);

        public TypedArray ObtainStyledAttributes(int[] attrs) => TypedArray.Obtain(this, null, attrs, 0, 0);
        public TypedArray ObtainStyledAttributes(int resid, int[] attrs) => TypedArray.Obtain(this, null, attrs, 0, resid);
        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs) => TypedArray.Obtain(this, set, attrs, 0, 0);
        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => TypedArray.Obtain(this, set, attrs, defStyleAttr, defStyleRes);

        public virtual Java.Lang.Object GetSystemService(string name) => SystemServices.Get(this, name);
        public Java.Lang.Object GetSystemService(Java.Lang.Class serviceClass) => SystemServices.GetByType(this, serviceClass.Type);

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);
        public virtual bool DeleteSharedPreferences(string name) => SharedPreferences.Delete(name);

        public virtual void StartActivity(Intent intent) => ActivityThread.Start(intent, this as Activity);
        public virtual void StartActivity(Intent intent, Bundle options) => ActivityThread.Start(intent, this as Activity);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public virtual ComponentName StartService(Intent service) { Log.Info("Context", "StartService " + service); return service.Component; }
        public virtual ComponentName StartForegroundService(Intent service) => StartService(service);
        public virtual bool StopService(Intent service) => true;

        public virtual void SendBroadcast(Intent intent) => Broadcasts.Send(this, intent);
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { Broadcasts.Register(receiver, filter); return null; }
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, ReceiverFlags flags) { Broadcasts.Register(receiver, filter); return null; }
        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => Broadcasts.Unregister(receiver);

        public virtual Permission CheckSelfPermission(string permission) => Permission.Granted;
        public virtual Permission CheckCallingOrSelfPermission(string permission) => Permission.Granted;

        public virtual System.IO.Stream OpenFileOutput(string name, FileCreationMode mode) =>
            new FileStream(Path.Combine(FilesDir.AbsolutePath, name), mode == FileCreationMode.Append ? FileMode.Append : FileMode.Create);
        public virtual System.IO.Stream OpenFileInput(string name) => File.OpenRead(Path.Combine(FilesDir.AbsolutePath, name));
    }

    [Flags] public enum ReceiverFlags { Exported = 2, NotExported = 4, VisibleToInstantApps = 1 }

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
        public ComponentName(Context pkg, string cls) : this(pkg?.PackageName, cls) { }
        public ComponentName(Context pkg, Type cls) : this(pkg?.PackageName, cls.FullName) { Type = cls; }
        public ComponentName(Context pkg, Java.Lang.Class cls) : this(pkg, cls.Type) { }
        public string PackageName { get; }
        public string ClassName { get; }
        public string ShortClassName => ClassName;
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
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";
        public const string ExtraMimeTypes = "android.intent.extra.MIME_TYPES";

        readonly HashSet<string> _categories = new HashSet<string>();
        Bundle _extras;

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); }
        public Intent(Context packageContext, Java.Lang.Class cls) : this(packageContext, cls.Type) { }
        public Intent(Intent o)
        {
            if (o == null) return;
            Action = o.Action; Data = o.Data; Type = o.Type; Flags = o.Flags; Component = o.Component;
            foreach (var c in o._categories) _categories.Add(c);
            if (o._extras != null) _extras = new Bundle(o._extras);
        }

        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public string DataString => Data?.ToString();
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public ComponentName Component { get; private set; }
        public ICollection<string> Categories => _categories;
        public Bundle Extras => _extras == null ? null : new Bundle(_extras);
        internal Type ComponentType => Component?.Type;

        Bundle E => _extras ??= new Bundle();

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; Type = null; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { _categories.Add(category); return this; }
        public bool HasCategory(string category) => _categories.Contains(category);
        public Intent SetComponent(ComponentName component) { Component = component; return this; }
        public Intent SetClass(Context packageContext, Type cls) { Component = new ComponentName(packageContext, cls); return this; }
        public Intent SetClassName(Context packageContext, string className) { Component = new ComponentName(packageContext, className); return this; }
        public Intent SetPackage(string packageName) => this;

        public Intent PutExtra(string name, string value) { E.PutString(name, value); return this; }
        public Intent PutExtra(string name, bool value) { E.PutBoolean(name, value); return this; }
        public Intent PutExtra(string name, int value) { E.PutInt(name, value); return this; }
        public Intent PutExtra(string name, long value) { E.PutLong(name, value); return this; }
        public Intent PutExtra(string name, double value) { E.PutDouble(name, value); return this; }
        public Intent PutExtra(string name, float value) { E.PutFloat(name, value); return this; }
        public Intent PutExtra(string name, string[] value) { E.PutStringArray(name, value); return this; }
        public Intent PutExtra(string name, Bundle value) { E.PutBundle(name, value); return this; }
        public Intent PutExtra(string name, IParcelable value) { E.PutParcelable(name, value); return this; }
        public Intent PutExtra(string name, Java.IO.ISerializable value) { E.PutSerializable(name, value); return this; }
        public Intent PutExtras(Bundle extras) { if (extras != null) E.PutAll(extras); return this; }
        public Intent PutExtras(Intent src) { if (src?._extras != null) E.PutAll(src._extras); return this; }
        public Intent PutStringArrayListExtra(string name, IList<string> value) { E.PutStringArrayList(name, value); return this; }
        public void RemoveExtra(string name) => _extras?.Remove(name);
        public Intent ReplaceExtras(Bundle extras) { _extras = extras == null ? null : new Bundle(extras); return this; }

        public bool HasExtra(string name) => _extras?.ContainsKey(name) == true;
        public string GetStringExtra(string name) => _extras?.GetString(name);
        public bool GetBooleanExtra(string name, bool defaultValue) => _extras == null ? defaultValue : _extras.GetBoolean(name, defaultValue);
        public int GetIntExtra(string name, int defaultValue) => _extras == null ? defaultValue : _extras.GetInt(name, defaultValue);
        public long GetLongExtra(string name, long defaultValue) => _extras == null ? defaultValue : _extras.GetLong(name, defaultValue);
        public double GetDoubleExtra(string name, double defaultValue) => _extras?.GetRaw(name) is double d ? d : defaultValue;
        public string[] GetStringArrayExtra(string name) => _extras?.GetStringArray(name);
        public Bundle GetBundleExtra(string name) => _extras?.GetBundle(name);
        public Java.Lang.Object GetParcelableExtra(string name) => _extras?.GetParcelable(name);
        public IList<string> GetStringArrayListExtra(string name) => _extras?.GetStringArrayList(name);

        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);
        public static Intent CreateChooser(Intent target, Java.Lang.ICharSequence title) => CreateChooser(target, title?.ToString());

        public int DescribeContents() => 0;
        public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags) => dest.WriteParcelable(this, flags);

        public override string ToString() => "Intent { " + (Action != null ? "act=" + Action + " " : "") + (Data != null ? "dat=" + Data + " " : "")
            + (Component != null ? "cmp=" + Component.ClassName + " " : "") + (_extras != null ? "(has extras) " : "") + "}";
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> _actions = new List<string>();
        readonly List<string> _categories = new List<string>();
        public IntentFilter() { }
        public IntentFilter(string action) { _actions.Add(action); }
        public void AddAction(string action) => _actions.Add(action);
        public void AddCategory(string category) => _categories.Add(category);
        public bool HasAction(string action) => _actions.Contains(action);
        public int CountActions() => _actions.Count;
        public bool Matches(Intent intent) => intent.Action != null && _actions.Contains(intent.Action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver() { }
        protected BroadcastReceiver(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract void OnReceive(Context context, Intent intent);
        public bool IsOrderedBroadcast => false;
        public void AbortBroadcast() { }
    }

    /// <summary>In-process broadcasts: receivers registered with a filter get matching intents on the main thread.</summary>
    public static class Broadcasts
    {
        static readonly List<(BroadcastReceiver receiver, IntentFilter filter)> _receivers = new List<(BroadcastReceiver, IntentFilter)>();
        public static void Register(BroadcastReceiver receiver, IntentFilter filter) { lock (_receivers) _receivers.Add((receiver, filter)); }
        public static void Unregister(BroadcastReceiver receiver) { lock (_receivers) _receivers.RemoveAll(r => r.receiver == receiver); }
        public static void Send(Context context, Intent intent)
        {
            List<BroadcastReceiver> targets;
            lock (_receivers) targets = _receivers.Where(r => r.filter == null || r.filter.Matches(intent)).Select(r => r.receiver).Distinct().ToList();
            foreach (var r in targets) AndroidHost.Post(() => r.OnReceive(context, intent));
        }
        /// <summary>Runs matching receivers now (LocalBroadcastManager.SendBroadcastSync).</summary>
        public static bool SendSync(Context context, Intent intent)
        {
            List<BroadcastReceiver> targets;
            lock (_receivers) targets = _receivers.Where(r => r.filter == null || r.filter.Matches(intent)).Select(r => r.receiver).Distinct().ToList();
            foreach (var r in targets) r.OnReceive(context, intent);
            return targets.Count > 0;
        }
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
        public bool DirectBootAware { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ContentProviderAttribute : Attribute
    {
        public ContentProviderAttribute(string[] authorities) { Authorities = authorities; }
        public string[] Authorities { get; }
        public bool Exported { get; set; }
        public bool GrantUriPermissions { get; set; }
        public string Name { get; set; }
    }

    public abstract class ContentProvider : Java.Lang.Object
    {
        public Context Context { get; internal set; }
        public abstract bool OnCreate();
    }

    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();
        public System.IO.Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(uri.Path);
        public System.IO.Stream OpenOutputStream(Android.Net.Uri uri) => File.Create(uri.Path);
        public string GetType(Android.Net.Uri uri) => null;
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) => null;
    }

    public class ClipData : Java.Lang.Object
    {
        public ClipData(string label, string text) { Label = label; Text = text; }
        public string Label { get; }
        public string Text { get; }
        public static ClipData NewPlainText(string label, string text) => new ClipData(label, text);
    }

    public class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip { get; set; }
        public bool HasPrimaryClip => PrimaryClip != null;
    }

    public interface ISharedPreferences
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        string GetString(string key, string defValue);
        ICollection<string> GetStringSet(string key, ICollection<string> defValues);
        void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
        void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
    }

    public interface ISharedPreferencesOnSharedPreferenceChangeListener
    {
        void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
    }

    public interface ISharedPreferencesEditor
    {
        void Apply();
        ISharedPreferencesEditor Clear();
        bool Commit();
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);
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

        internal static bool Delete(string name)
        {
            var path = PathFor(name ?? "default");
            lock (_open) _open.Remove(path);
            if (!File.Exists(path)) return false;
            File.Delete(path);
            return true;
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

        T Read<T>(string key, T defValue) { lock (_values) return key != null && _values.TryGetValue(key, out var v) && v is T t ? t : defValue; }

        public IDictionary<string, object> All { get { lock (_values) return new Dictionary<string, object>(_values); } }
        public bool Contains(string key) { lock (_values) return key != null && _values.ContainsKey(key); }
        public ISharedPreferencesEditor Edit() => new Editor(this);
        public bool GetBoolean(string key, bool defValue) => Read(key, defValue);
        public float GetFloat(string key, float defValue) => Read(key, defValue);
        public int GetInt(string key, int defValue) => Read(key, defValue);
        public long GetLong(string key, long defValue) => Read(key, defValue);
        public string GetString(string key, string defValue) => Read(key, defValue);
        public ICollection<string> GetStringSet(string key, ICollection<string> defValues) => Read(key, defValues);
        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) { lock (_listeners) _listeners.Add(listener); }
        public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) { lock (_listeners) _listeners.Remove(listener); }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences _owner;
            readonly Dictionary<string, object> _changes = new Dictionary<string, object>();
            readonly HashSet<string> _removed = new HashSet<string>();
            bool _clear;
            static readonly object Removed = new object();
            public Editor(SharedPreferences owner) { _owner = owner; }
            ISharedPreferencesEditor Put(string key, object value) { _changes[key] = value; return this; }
            public ISharedPreferencesEditor Clear() { _clear = true; return this; }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => value == null ? Remove(key) : Put(key, value);
            public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values) => values == null ? Remove(key) : Put(key, values.ToList());
            public ISharedPreferencesEditor Remove(string key) { _changes[key] = Removed; return this; }
            public void Apply() => Commit();
            public bool Commit()
            {
                var changed = new List<string>();
                lock (_owner._values)
                {
                    if (_clear) _owner._values.Clear();
                    foreach (var kv in _changes)
                    {
                        if (kv.Value == Removed) _owner._values.Remove(kv.Key); else _owner._values[kv.Key] = kv.Value;
                        changed.Add(kv.Key);
                    }
                }
                _changes.Clear();
                _owner.Save();
                List<ISharedPreferencesOnSharedPreferenceChangeListener> listeners;
                lock (_owner._listeners) listeners = _owner._listeners.ToList();
                foreach (var key in changed) foreach (var l in listeners) l.OnSharedPreferenceChanged(_owner, key);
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

        internal static Java.Lang.Object GetByType(Context context, Type type)
        {
            foreach (var name in new[] { Context.InputMethodService, Context.NotificationService, Context.LocationService, Context.CameraService, Context.WindowService, Context.ClipboardService, Context.VibratorService, Context.LayoutInflaterService })
            {
                var s = Get(context, name);
                if (s != null && type.IsInstanceOfType(s)) return s;
            }
            return null;
        }
    }
}
