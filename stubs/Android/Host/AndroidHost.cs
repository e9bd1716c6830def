// Stands in for the Android system itself (the part a device provides): the configuration point of this stand-in,
// the main thread, the activity stack, the resource table (ids <-> names from the app's generated Resource classes,
// values from Resources/values/*.xml) and the manifest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android
{
    /// <summary>
    /// Configuration and control of the host stand-in. A host (example program or test) sets
    /// ResourceDirectories / ResourceTypes / ManifestPath (optional: found by convention otherwise),
    /// creates the Application via StartApplication, starts the launcher activity and drives the
    /// main looper with RunUntilIdle or RunMainLoop.
    /// </summary>
    public static class AndroidHost
    {
        /// <summary>Folders shaped like a Xamarin project's Resources/ (layout/, values/, drawable/ ...); first wins.</summary>
        public static List<string> ResourceDirectories { get; } = new List<string>();

        /// <summary>The generated Resource classes (e.g. MeltaVo.Droid.Resource, MileFen.Droid.Resource) with nested Layout, Id, ...</summary>
        public static List<Type> ResourceTypes { get; } = new List<Type>();

        /// <summary>Path of AndroidManifest.xml (meta-data, package, application and launcher).</summary>
        public static string ManifestPath { get; set; }

        /// <summary>Data root: $MELTAVO_DATA_DIR, else %TEMP%/meltavo-data.</summary>
        public static string DataDirectory
        {
            get
            {
                var dir = System.Environment.GetEnvironmentVariable("MELTAVO_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "meltavo-data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>Screen density used for dp/sp conversions (1.0: 1dp = 1px).</summary>
        public static float Density { get; set; } = 1f;
        public static int ScreenWidthPixels { get; set; } = 1080;
        public static int ScreenHeightPixels { get; set; } = 1920;

        /// <summary>Optional hook tried first when a layout names a view: (element name, context, attributes) → view or null.</summary>
        public static Func<string, Context, Util.IAttributeSet, Views.View> ViewFactory { get; set; }

        /// <summary>Optional hook creating activities/fragments/views of the app (default: Activator).</summary>
        public static Func<Type, object> InstanceFactory { get; set; }

        /// <summary>Raised when an activity is resumed (comes to the top).</summary>
        public static event EventHandler<Activity> ActivityResumed;
        internal static void RaiseActivityResumed(Activity a) => ActivityResumed?.Invoke(null, a);

        /// <summary>Writes one line per screen change (activity resumed, fragment shown) to the console.</summary>
        public static bool TraceScreens { get; set; } = true;

        public static Application Application { get; internal set; }

        /// <summary>The activity stack, bottom first (finished ones removed).</summary>
        public static IReadOnlyList<Activity> Activities { get { lock (_activities) return _activities.ToList(); } }
        internal static readonly List<Activity> _activities = new List<Activity>();

        /// <summary>The activity on top of the stack (null when none).</summary>
        public static Activity CurrentActivity { get { lock (_activities) return _activities.LastOrDefault(a => !a.IsFinishing) ?? _activities.LastOrDefault(); } }

        /// <summary>Prepares the calling thread as the main thread, creates the application of the given type (or the manifest's) and runs its OnCreate.</summary>
        public static Application StartApplication(Type applicationType = null)
        {
            Looper.PrepareMainLooper();
            applicationType ??= Manifest.ApplicationType ?? typeof(Application);
            var app = (Application)CreateInstance(applicationType);
            Application = app;
            app.OnCreate();
            return app;
        }

        /// <summary>Starts the activity of the given type (or the manifest's launcher) as the launcher would.</summary>
        public static void StartLauncherActivity(Type activityType = null)
        {
            activityType ??= Manifest.LauncherActivityType;
            if (activityType == null) throw new InvalidOperationException("No launcher activity: pass one or declare MainLauncher = true.");
            var intent = new Intent(Application ?? (Context)new ContextWrapper(null), activityType);
            intent.SetAction(Intent.ActionMain);
            intent.AddCategory(Intent.CategoryLauncher);
            intent.AddFlags(ActivityFlags.NewTask);
            ActivityThread.Start(intent, null);
        }

        /// <summary>
        /// Delivers an intent from outside the app as the system does (a tapped notification, a shortcut, a link): to the
        /// activity it names, else to the one whose manifest intent filter takes it, in a new task.
        /// </summary>
        public static void StartActivity(Intent intent) => ActivityThread.Start(new Intent(intent).AddFlags(ActivityFlags.NewTask), null);

        /// <summary>
        /// Runs the work queued on the main looper. Without <paramref name="maxWait"/>: until nothing is due now.
        /// With it: also waits for work still coming (delayed posts, await continuations, background results)
        /// and returns once the queue stayed empty for <see cref="QuietPeriod"/> or maxWait passed. Returns the number of items run.
        /// </summary>
        public static int RunUntilIdle(TimeSpan? maxWait = null)
        {
            var looper = Looper.MainLooper;
            int total = looper.RunDue();
            if (maxWait == null) { while (looper.NextDueIn == 0) total += looper.RunDue(); return total; }
            var deadline = DateTime.UtcNow + maxWait.Value;
            var quietSince = DateTime.UtcNow;
            while (DateTime.UtcNow < deadline)
            {
                var ran = looper.RunDue();
                total += ran;
                if (ran > 0) quietSince = DateTime.UtcNow;
                var next = looper.NextDueIn;
                if (next < 0 && DateTime.UtcNow - quietSince >= QuietPeriod) break;
                var wait = next < 0 ? 10 : (int)Math.Max(1, Math.Min(next, (deadline - DateTime.UtcNow).TotalMilliseconds));
                looper.WaitForWork(Math.Min(wait, 50));
            }
            return total;
        }

        /// <summary>How long the main queue must stay empty for RunUntilIdle(maxWait) to call it idle (default 200 ms).</summary>
        public static TimeSpan QuietPeriod { get; set; } = TimeSpan.FromMilliseconds(200);

        /// <summary>Runs the main loop until the condition holds (checked between items) or the timeout passes; true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            var looper = Looper.MainLooper;
            var deadline = DateTime.UtcNow + timeout;
            while (DateTime.UtcNow < deadline)
            {
                looper.RunDue();
                if (condition()) return true;
                var next = looper.NextDueIn;
                looper.WaitForWork(next < 0 ? 20 : (int)Math.Min(Math.Max(next, 1), 20));
            }
            looper.RunDue();
            return condition();
        }

        /// <summary>Runs the main loop on the calling thread until cancelled.</summary>
        public static void RunMainLoop(CancellationToken token)
        {
            Looper.MainLooper.RunDue();
            Looper.MainLooper.RunLoop(token);
        }

        /// <summary>Whether the soft keyboard is shown (InputMethodManager / WindowInsetsControllerCompat keep it).</summary>
        public static bool KeyboardShown
        {
            get => _keyboardShown;
            set
            {
                if (_keyboardShown == value) return;
                _keyboardShown = value;
                // windows re-apply their insets and lay out again, as when the keyboard opens or closes
                Post(() =>
                {
                    AndroidX.Core.View.ViewCompat.DispatchAll();
                    foreach (var a in Activities) a.Window.DecorView.RequestLayout();
                });
            }
        }
        static bool _keyboardShown;

        /// <summary>
        /// The back key (as the user would press it): to the current activity's newest showing dialog, else pressed and
        /// released in the activity's window (its focused view first, then the activity); runs on the main looper.
        /// </summary>
        public static void PressBack() => Post(() =>
        {
            var activity = CurrentActivity;
            var dialog = Dialog.Showing.LastOrDefault(d => d.OwnerActivity == activity);
            if (dialog != null) dialog.OnBackPressed();
            else if (activity != null)
            {
                activity.DispatchKeyEvent(new Android.Views.KeyEvent(Android.Views.KeyEventActions.Down, Android.Views.Keycode.Back));
                activity.DispatchKeyEvent(new Android.Views.KeyEvent(Android.Views.KeyEventActions.Up, Android.Views.Keycode.Back));
            }
        });

        /// <summary>The user leaves the app (home key): the top activity pauses and every activity stops. Runs on the main looper.</summary>
        public static void MoveToBackground() => Post(() => { foreach (var a in Activities.Reverse()) { a.PerformPause(); a.PerformStop(); } });

        /// <summary>Queues work on the main thread.</summary>
        public static void Post(Action action, long delayMillis = 0) => Looper.MainLooper.Enqueue(action, delayMillis);

        internal static object CreateInstance(Type type)
        {
            if (InstanceFactory != null)
            {
                var o = InstanceFactory(type);
                if (o != null) return o;
            }
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) return ctor.Invoke(null);
            ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), typeof(Android.Runtime.JniHandleOwnership) }, null);
            if (ctor != null) return ctor.Invoke(new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer });
            return Activator.CreateInstance(type, true);
        }

        internal static void Trace(string line) { if (TraceScreens) Console.WriteLine("[android] " + line); }

        /// <summary>Resolves resource ids and values (see ResourceTable).</summary>
        public static ResourceTable Resources => ResourceTable.Instance;

        /// <summary>The manifest as read from ManifestPath.</summary>
        public static ManifestInfo Manifest => ManifestInfo.Instance;

        /// <summary>Ends the app: destroys every activity (top first), drops queued main-thread work and the Application.</summary>
        public static void Shutdown()
        {
            foreach (var a in Activities.Reverse()) { a.IsFinishing = true; a.PerformPause(); a.PerformStop(); a.PerformDestroy(); }
            lock (_activities) _activities.Clear();
            Looper.MainLooper.RemoveAll(null);
            Application?.OnTerminate();
            Application = null;
            Looper.ReleaseMainLooper();
        }

        /// <summary>Drops cached resource/manifest data (after changing the configuration).</summary>
        public static void Reset()
        {
            ResourceTable.Reset();
            ManifestInfo.Reset();
        }

        internal static IEnumerable<string> EffectiveResourceDirectories()
        {
            if (ResourceDirectories.Count > 0) return ResourceDirectories;
            return FindByConvention();
        }

        static List<string> _conventionDirs;
        // The tree this stand-in was built from: found also when the app runs from an artifacts folder outside it.
        static string SourceFile([System.Runtime.CompilerServices.CallerFilePath] string path = null) => path;
        static List<string> FindByConvention()
        {
            if (_conventionDirs != null) return _conventionDirs;
            var result = new List<string>();
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory, Path.GetDirectoryName(SourceFile()) })
            {
                var dir = new DirectoryInfo(start);
                while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Directory.Build.props"))) dir = dir.Parent;
                if (dir == null) continue;
                foreach (var sub in dir.GetDirectories().OrderBy(d => d.Name, StringComparer.Ordinal))
                {
                    var res = Path.Combine(sub.FullName, "Resources");
                    if (Directory.Exists(Path.Combine(res, "values")) || Directory.Exists(Path.Combine(res, "layout"))) result.Add(res);
                }
                if (result.Count > 0) break;
            }
            return _conventionDirs = result;
        }
    }

    /// <summary>The manifest: package, application class, launcher activity and the application's meta-data.</summary>
    public sealed class ManifestInfo
    {
        static ManifestInfo _instance;
        internal static ManifestInfo Instance => _instance ??= Load();
        internal static void Reset() => _instance = null;

        public string Package { get; private set; } = "nl.meltavo.app";
        public string VersionName { get; private set; } = "1.0";
        public int VersionCode { get; private set; } = 1;
        public string ApplicationLabel { get; private set; } = "MeltaVo";
        public string ApplicationName { get; private set; }
        /// <summary>The application's android:theme (e.g. "@style/AppTheme").</summary>
        public string ApplicationTheme { get; private set; }
        public Dictionary<string, string> MetaData { get; } = new Dictionary<string, string>();
        public List<string> LauncherActivityNames { get; } = new List<string>();
        /// <summary>The activities' intent filters: (activity name, the filter element).</summary>
        readonly List<(string Activity, XElement Filter)> _filters = new List<(string, XElement)>();
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        /// <summary>The manifest's application class, else the one carrying [Application].</summary>
        public Type ApplicationType =>
            FindByName(ApplicationName, typeof(Application))
            ?? AllTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttributes(typeof(ApplicationAttribute), false).Length > 0);

        /// <summary>The manifest's MAIN/LAUNCHER activity, else the one carrying [Activity(MainLauncher = true)].</summary>
        public Type LauncherActivityType =>
            LauncherActivityNames.Select(n => FindByName(n, typeof(Activity))).FirstOrDefault(t => t != null)
            ?? AllTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract
                && t.GetCustomAttributes(typeof(ActivityAttribute), false).Cast<ActivityAttribute>().Any(a => a.MainLauncher));

        static bool _packageLoaded;

        /// <summary>As Android loads every assembly of the app's package: the assemblies beside the host.</summary>
        static void LoadPackageAssemblies()
        {
            if (_packageLoaded) return;
            _packageLoaded = true;
            var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name), StringComparer.OrdinalIgnoreCase);
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try
                {
                    var name = AssemblyName.GetAssemblyName(file);
                    if (loaded.Add(name.Name)) Assembly.Load(name);
                }
                catch (Exception) { }
            }
        }

        internal static IEnumerable<Type> AllTypes()
        {
            LoadPackageAssemblies();
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic) continue;
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); } catch (Exception) { continue; }
                foreach (var t in types) yield return t;
            }
        }

        /// <summary>
        /// The activity whose intent filter takes an intent without a component, as Android matches them: its action, each
        /// of its categories (DEFAULT with them) and, with data, its scheme, host and path prefix where the filter names them.
        /// </summary>
        internal Type ActivityFor(Intent intent)
        {
            string Attr(XElement e, string name) => (string)e.Attribute(AndroidNs + name);
            List<string> All(XElement f, string element, string name) => f.Elements(element).Select(e => Attr(e, name)).Where(v => v != null).ToList();
            bool Takes(XElement f)
            {
                var categories = All(f, "category", "name");
                if (!All(f, "action", "name").Contains(intent.Action) || !intent.Categories.Append(Intent.CategoryDefault).All(categories.Contains)) return false;
                List<string> schemes = All(f, "data", "scheme"), hosts = All(f, "data", "host"), prefixes = All(f, "data", "pathPrefix");
                var data = intent.Data;
                if (data == null) return schemes.Count == 0;
                return schemes.Contains(data.Scheme) && (hosts.Count == 0 || hosts.Contains(data.Host))
                    && (prefixes.Count == 0 || prefixes.Any(p => (data.Path ?? "").StartsWith(p, StringComparison.Ordinal)));
            }
            return _filters.Where(f => Takes(f.Filter)).Select(f => FindByName(f.Activity, typeof(Activity))).FirstOrDefault(t => t != null);
        }

        Type FindByName(string name, Type baseType)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.StartsWith(".")) name = Package + name;
            return AllTypes().FirstOrDefault(t => baseType.IsAssignableFrom(t) && (string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase)
                || t.GetCustomAttributes(typeof(ActivityAttribute), false).Cast<ActivityAttribute>().Any(a => a.Name == name)
                || t.GetCustomAttributes(typeof(Android.Runtime.RegisterAttribute), false).Cast<Android.Runtime.RegisterAttribute>().Any(a => a.Name.Replace('/', '.') == name)));
        }

        static ManifestInfo Load()
        {
            var info = new ManifestInfo();
            var path = AndroidHost.ManifestPath;
            if (string.IsNullOrEmpty(path))
            {
                path = AndroidHost.EffectiveResourceDirectories().Select(r => Path.Combine(Path.GetDirectoryName(Path.GetFullPath(r).TrimEnd(Path.DirectorySeparatorChar)), "AndroidManifest.xml"))
                    .FirstOrDefault(File.Exists);
            }
            if (path == null || !File.Exists(path)) return info;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var doc = XDocument.Load(path);
            var root = doc.Root;
            info.Package = (string)root.Attribute("package") ?? info.Package;
            info.VersionName = (string)root.Attribute(android + "versionName") ?? info.VersionName;
            if (int.TryParse((string)root.Attribute(android + "versionCode"), out var vc)) info.VersionCode = vc;
            var app = root.Element("application");
            if (app != null)
            {
                info.ApplicationName = (string)app.Attribute(android + "name");
                info.ApplicationLabel = (string)app.Attribute(android + "label") ?? info.ApplicationLabel;
                info.ApplicationTheme = (string)app.Attribute(android + "theme");
                foreach (var md in app.Elements("meta-data"))
                {
                    var name = (string)md.Attribute(android + "name");
                    if (name != null) info.MetaData[name] = (string)md.Attribute(android + "value") ?? (string)md.Attribute(android + "resource");
                }
                foreach (var act in app.Elements("activity"))
                {
                    if (act.Descendants("category").Any(c => (string)c.Attribute(android + "name") == Intent.CategoryLauncher))
                        info.LauncherActivityNames.Add((string)act.Attribute(android + "name"));
                    foreach (var filter in act.Elements("intent-filter")) info._filters.Add(((string)act.Attribute(android + "name"), filter));
                }
            }
            return info;
        }
    }
}
