// Stands in for MvvmCross's Android platform setup (MvvmCross.Platforms.Android.Core and MvvmCross.Platforms.Android):
// MvxAndroidSetup(<TApp>) on top of the platform-neutral MvxSetup (IoC, plugins, app, binding registries), the setup
// singleton, the Android globals, the current-top-activity tracker, the saved-state converter and the main-thread
// dispatcher that posts onto the Android stand-in's main looper (also wired into MAUI Essentials' MainThread).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.Core;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Newtonsoft.Json;

namespace MvvmCross.Platforms.Android
{
    public interface IMvxAndroidGlobals
    {
        Context ApplicationContext { get; }
    }

    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }

    /// <summary>Tracks the app's activities through the application's lifecycle callbacks; the current one is the resumed one.</summary>
    public class MvxApplicationCallbacksCurrentTopActivity : Java.Lang.Object, Application.IActivityLifecycleCallbacks, IMvxAndroidCurrentTopActivity
    {
        public class ActivityInfo
        {
            public Activity Activity { get; set; }
            public bool IsCurrent { get; set; }
        }

        protected ConcurrentDictionary<string, ActivityInfo> Activities { get; } = new ConcurrentDictionary<string, ActivityInfo>();

        public Activity Activity => GetCurrentActivity();

        protected virtual Activity GetCurrentActivity()
            => Activities.Values.Where(a => a.IsCurrent).Select(a => a.Activity).LastOrDefault();

        protected static string KeyOf(Activity activity) => activity.GetType().FullName + "@" + System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(activity);

        protected virtual void UpdateActivityListItem(Activity activity, bool isCurrent)
        {
            var info = Activities.GetOrAdd(KeyOf(activity), _ => new ActivityInfo { Activity = activity });
            info.IsCurrent = isCurrent;
        }

        public virtual void OnActivityCreated(Activity activity, Bundle savedInstanceState) => UpdateActivityListItem(activity, true);
        public virtual void OnActivityStarted(Activity activity) => UpdateActivityListItem(activity, true);
        public virtual void OnActivityResumed(Activity activity) => UpdateActivityListItem(activity, true);
        public virtual void OnActivityPaused(Activity activity) => UpdateActivityListItem(activity, false);
        public virtual void OnActivityStopped(Activity activity) => UpdateActivityListItem(activity, false);
        public virtual void OnActivitySaveInstanceState(Activity activity, Bundle outState) { }
        public virtual void OnActivityDestroyed(Activity activity) => Activities.TryRemove(KeyOf(activity), out _);
    }

    /// <summary>Posts onto the Android main looper (runs inline when already on the main thread).</summary>
    public class MvxAndroidMainThreadDispatcher : MvxMainThreadAsyncDispatcher
    {
        public override bool IsOnMainThread => Looper.IsMainThread;

        public override bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            if (IsOnMainThread)
                ExceptionMaskedAction(action, maskExceptions);
            else
                AndroidHost.Post(() => ExceptionMaskedAction(action, maskExceptions));
            return true;
        }
    }

    /// <summary>The view dispatcher of the Android setup: presenter calls on the main looper.</summary>
    public class MvxAndroidViewDispatcher : MvxViewDispatcher
    {
        public MvxAndroidViewDispatcher(MvvmCross.Presenters.IMvxViewPresenter presenter) : base(presenter, new MvxAndroidMainThreadDispatcher())
        {
        }
    }
}

namespace MvvmCross.Platforms.Android.Core
{
    public interface IMvxAndroidSetup : IMvxSetup
    {
        void PlatformInitialize(Context applicationContext);
    }

    /// <summary>Reads/writes a view model's saved state in an Android bundle (under "MvxSaved").</summary>
    public interface IMvxSavedStateConverter
    {
        IMvxBundle Read(Bundle bundle);
        void Write(Bundle bundle, IMvxBundle savedState);
    }

    public class MvxSavedStateConverter : IMvxSavedStateConverter
    {
        public const string ExtrasKey = "MvxSaved";

        public IMvxBundle Read(Bundle bundle)
        {
            var text = bundle?.GetString(ExtrasKey);
            if (string.IsNullOrEmpty(text))
                return null;
            var data = JsonConvert.DeserializeObject<Dictionary<string, string>>(text);
            return new MvxBundle(data);
        }

        public void Write(Bundle bundle, IMvxBundle savedState)
        {
            if (bundle == null || savedState?.Data == null || savedState.Data.Count == 0)
                return;
            bundle.PutString(ExtrasKey, JsonConvert.SerializeObject(savedState.Data));
        }
    }

    public abstract class MvxAndroidSetup : MvxSetup, IMvxAndroidGlobals, IMvxAndroidSetup
    {
        private Context _applicationContext;
        private IMvxAndroidViewPresenter _presenter;
        private MvxApplicationCallbacksCurrentTopActivity _currentTopActivity;

        public virtual void PlatformInitialize(Context applicationContext)
        {
            _applicationContext = applicationContext?.ApplicationContext ?? applicationContext;
        }

        public Context ApplicationContext => _applicationContext ?? AndroidHost.Application;

        /// <summary>The assemblies searched for activities, fragments and views (the app's and the platform's).</summary>
        protected IEnumerable<Assembly> AndroidViewAssemblies => GetViewAssemblies();

        public override IEnumerable<Assembly> GetViewAssemblies()
            => base.GetViewAssemblies().Concat(new[] { typeof(MvxAndroidSetup).Assembly }).Distinct();

        /// <summary>Layout element prefixes → Java package names (e.g. "Mvx" → the platform's views).</summary>
        protected virtual IDictionary<string, string> ViewNamespaceAbbreviations
            => new Dictionary<string, string> { ["Mvx"] = "mvvmcross.platforms.android.binding.views" };

        protected virtual IMvxAndroidViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter(AndroidViewAssemblies);

        protected IMvxAndroidViewPresenter Presenter => _presenter ??= CreateViewPresenter();

        protected override IMvxViewDispatcher CreateViewDispatcher()
        {
            var presenter = Presenter;
            IocProvider.RegisterSingleton<IMvxAndroidViewPresenter>(presenter);
            IocProvider.RegisterSingleton<MvvmCross.Presenters.IMvxViewPresenter>(presenter);
            return new MvxAndroidViewDispatcher(presenter);
        }

        protected virtual MvxApplicationCallbacksCurrentTopActivity CreateAndroidCurrentTopActivity() => new MvxApplicationCallbacksCurrentTopActivity();

        protected override void InitializeFirstChance(IMvxIoCProvider iocProvider)
        {
            iocProvider.RegisterSingleton<IMvxAndroidGlobals>(this);
            _currentTopActivity = CreateAndroidCurrentTopActivity();
            iocProvider.RegisterSingleton<IMvxAndroidCurrentTopActivity>(_currentTopActivity);
            (ApplicationContext as Application ?? AndroidHost.Application)?.RegisterActivityLifecycleCallbacks(_currentTopActivity);
            iocProvider.RegisterSingleton<IMvxSavedStateConverter>(new MvxSavedStateConverter());
            iocProvider.RegisterSingleton<IMvxSingleViewModelCache>(new MvxSingleViewModelCache());
            iocProvider.RegisterSingleton<IMvxChildViewModelCache>(new MvxChildViewModelCache());
            iocProvider.RegisterSingleton<IMvxAndroidViewModelRequestTranslator>(new MvxAndroidViewModelRequestTranslator());
            WireMainThread();
            RegisterViewNamespaceAbbreviations();
            base.InitializeFirstChance(iocProvider);
        }

        /// <summary>MvvmCross and MAUI Essentials dispatch onto the Android main looper.</summary>
        protected virtual void WireMainThread()
        {
            MvxMainThreadDispatcher.Instance ??= new MvxAndroidMainThreadDispatcher();
            Microsoft.Maui.ApplicationModel.MainThread.Dispatcher = action => AndroidHost.Post(action);
            Microsoft.Maui.ApplicationModel.MainThread.IsMainThreadCheck = () => Looper.IsMainThread;
        }

        /// <summary>Hands the abbreviations to the layout inflater ("Abbr.Type" → "package.Type").</summary>
        protected virtual void RegisterViewNamespaceAbbreviations()
        {
            foreach (var pair in ViewNamespaceAbbreviations)
                LayoutInflater.PackageAliases[pair.Key + "."] = pair.Value + ".";
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            base.FillTargetFactories(registry);
            MvxAndroidBindingBuilder.FillTargetFactories(registry);
        }

        protected override void FillValueConverters(IMvxValueConverterRegistry registry)
        {
            base.FillValueConverters(registry);
            registry.AddOrOverwrite("NativeColor", new MvvmCross.Plugin.Color.Platforms.Android.MvxNativeColorValueConverter());
        }
    }

    public abstract class MvxAndroidSetup<TApplication> : MvxAndroidSetup where TApplication : class, IMvxApplication, new()
    {
        protected override IMvxApplication CreateApp(IMvxIoCProvider iocProvider) => iocProvider.IoCConstruct<TApplication>();

        public override IEnumerable<Assembly> GetViewModelAssemblies() => new[] { typeof(TApplication).Assembly };
    }

    /// <summary>Creates the registered setup for an Android application and runs it once.</summary>
    public class MvxAndroidSetupSingleton : MvxSetupSingleton
    {
        private Context _applicationContext;

        public static MvxAndroidSetupSingleton EnsureSingletonAvailable(Context applicationContext)
        {
            lock (LockObject)
            {
                if (CurrentInstance is MvxAndroidSetupSingleton existing)
                    return existing;
                return new MvxAndroidSetupSingleton { _applicationContext = applicationContext };
            }
        }

        protected override void CreateSetup()
        {
            base.CreateSetup();
            (Setup as IMvxAndroidSetup)?.PlatformInitialize(_applicationContext);
        }
    }
}
