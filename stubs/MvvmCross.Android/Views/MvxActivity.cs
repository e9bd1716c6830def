// Stands in for MvvmCross's Android views (MvvmCross.Platforms.Android.Views, .Views.Base): the application that
// creates and runs the setup, the start/splash activity that runs the app start, and MvxActivity(<TViewModel>)
// whose view model comes from the intent's request (through the request translator and the view model loader),
// with a binding context, BindingInflate, DataContext and the view model lifecycle calls; SetContentView(layout id)
// inflates through BindingInflate, so the layout's MvxBind attributes are bound.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core;
using MvvmCross.Logging;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Views.Base;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using Newtonsoft.Json;

namespace MvvmCross.Platforms.Android.Views.Base
{
    /// <summary>The AppCompat activity the MvvmCross activities derive from.</summary>
    public abstract class MvxEventSourceActivity : AppCompatActivity
    {
        /// <summary>
        /// Unlike MvvmCross's MvxEventSourceActivity, which overrides the activity lifecycle
        /// methods and raises an event around each call, this stub overrides nothing and raises no
        /// events.
        /// </summary>
        protected MvxEventSourceActivity()
        {
        }
    }
}

namespace MvvmCross.Platforms.Android.Views
{
    public interface IMvxAndroidApplication
    {
    }

    /// <summary>Runs the setup (IoC, plugins, app, presenter) when the application is created.</summary>
    public abstract class MvxAndroidApplication : Application, IMvxAndroidApplication
    {
        protected MvxAndroidApplication()
        {
        }

        protected MvxAndroidApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            RegisterSetup();
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(this).EnsureInitialized();
        }

        protected abstract void RegisterSetup();
    }

    public abstract class MvxAndroidApplication<TMvxAndroidSetup, TApplication> : MvxAndroidApplication
        where TMvxAndroidSetup : MvxAndroidSetup<TApplication>, new()
        where TApplication : class, IMvxApplication, new()
    {
        protected MvxAndroidApplication()
        {
        }

        protected MvxAndroidApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void RegisterSetup() => MvxSetup.RegisterSetupType<TMvxAndroidSetup>(GetType().Assembly);
    }

    public interface IMvxAndroidView : IMvxView, IMvxBindingContextOwner, IMvxLayoutInflaterHolder
    {
    }

    public interface IMvxAndroidView<TViewModel> : IMvxAndroidView, IMvxView<TViewModel> where TViewModel : class, IMvxViewModel
    {
    }

    /// <summary>An activity bound to a view model: loads it from the intent's request on create and tells it the lifecycle.</summary>
    public abstract class MvxActivity : MvxEventSourceActivity, IMvxAndroidView
    {
        private bool _viewCreatedSent;

        protected MvxActivity()
        {
            BindingContext = new MvxAndroidBindingContext(this, this);
        }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext?.DataContext;
            set
            {
                if (BindingContext != null)
                    BindingContext.DataContext = value;
            }
        }

        public IMvxViewModel ViewModel
        {
            get => DataContext as IMvxViewModel;
            set
            {
                DataContext = value;
                OnViewModelSet();
            }
        }

        LayoutInflater IMvxLayoutInflaterHolder.LayoutInflater => LayoutInflater;

        /// <summary>Inflates the layout through the binding context, so its MvxBind attributes are bound.</summary>
        public override void SetContentView(int layoutResId)
        {
            var view = this.BindingInflate(layoutResId, null);
            SetContentView(view);
        }

        protected virtual void OnViewModelSet()
        {
        }

        /// <summary>The view model type of this activity (generic argument, [MvxViewFor] or naming).</summary>
        protected virtual Type ViewModelType
        {
            get
            {
                if (Mvx.IoCProvider.TryResolve<IMvxViewsContainer>(out var views))
                {
                    var type = views.GetViewModelType(GetType());
                    if (type != null)
                        return type;
                }
                return MvxViewModelViewLookup.FindViewModelType(GetType(), null);
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (ViewModel == null)
                ViewModel = MvxAndroidViewModelRequestTranslator.LoadForActivity(this, savedInstanceState, ViewModelType);
            if (ViewModel != null && !_viewCreatedSent)
            {
                _viewCreatedSent = true;
                ViewModel.ViewCreated();
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        protected override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        protected override void OnPause()
        {
            ViewModel?.ViewDisappearing();
            base.OnPause();
        }

        protected override void OnStop()
        {
            ViewModel?.ViewDisappeared();
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            ViewModel?.ViewDestroy(IsFinishing);
            base.OnDestroy();
            BindingContext?.ClearAllBindings();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            var viewModel = ViewModel;
            if (viewModel == null || outState == null)
                return;
            var state = new MvxBundle();
            viewModel.SaveState(state);
            if (Mvx.IoCProvider.TryResolve<IMvxSavedStateConverter>(out var converter))
                converter.Write(outState, state);
            if (Mvx.IoCProvider.TryResolve<IMvxSingleViewModelCache>(out var cache))
                cache.Cache(viewModel, outState);
        }
    }

    public abstract class MvxActivity<TViewModel> : MvxActivity, IMvxAndroidView<TViewModel> where TViewModel : class, IMvxViewModel
    {
        protected MvxActivity()
        {
        }

        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        protected override Type ViewModelType => typeof(TViewModel);
    }

    /// <summary>The launcher activity: shows its layout, makes sure the setup ran, then runs the app start (once).</summary>
    public abstract class MvxStartActivity : MvxActivity<MvxNullViewModel>
    {
        private readonly int _resourceId;
        private bool _appStartRequested;

        protected MvxStartActivity(int resourceId = 0)
        {
            _resourceId = resourceId;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).EnsureInitialized();
            base.OnCreate(savedInstanceState);
            if (_resourceId != 0)
                SetContentView(_resourceId);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_appStartRequested)
                return;
            _appStartRequested = true;
            RunAppStart(null);
        }

        protected virtual async void RunAppStart(object hint)
        {
            try
            {
                if (Mvx.IoCProvider.TryResolve<IMvxAppStart>(out var appStart) && !appStart.IsStarted)
                    await appStart.StartAsync(GetAppStartHint(hint));
            }
            catch (Exception ex)
            {
                MvxLog.Error("app start failed: " + ex);
            }
        }

        protected virtual object GetAppStartHint(object hint) => hint;
    }

    public abstract class MvxSplashScreenActivity : MvxStartActivity
    {
        protected MvxSplashScreenActivity(int resourceId = 0) : base(resourceId)
        {
        }
    }

    /// <summary>Keeps one view model across an activity re-creation (keyed in the saved bundle).</summary>
    public interface IMvxSingleViewModelCache
    {
        void Cache(IMvxViewModel toCache, Bundle bundle);
        IMvxViewModel GetAndClear(Bundle bundle);
    }

    public class MvxSingleViewModelCache : IMvxSingleViewModelCache
    {
        private const string Key = "__mvxVMCacheKey";
        private IMvxViewModel _viewModel;
        private string _key;

        public void Cache(IMvxViewModel toCache, Bundle bundle)
        {
            _viewModel = toCache;
            _key = Guid.NewGuid().ToString();
            bundle.PutString(Key, _key);
        }

        public IMvxViewModel GetAndClear(Bundle bundle)
        {
            var viewModel = _viewModel;
            _viewModel = null;
            var key = bundle?.GetString(Key);
            return key != null && key == _key ? viewModel : null;
        }
    }

    /// <summary>Holds already created view models that an intent refers to by key.</summary>
    public interface IMvxChildViewModelCache
    {
        int Cache(IMvxViewModel viewModel);
        IMvxViewModel Get(int index);
        void Remove(int index);
    }

    public class MvxChildViewModelCache : IMvxChildViewModelCache
    {
        private readonly Dictionary<int, IMvxViewModel> _cache = new Dictionary<int, IMvxViewModel>();
        private int _next = 1;

        public int Cache(IMvxViewModel viewModel)
        {
            lock (_cache)
            {
                var index = _next++;
                _cache[index] = viewModel;
                return index;
            }
        }

        public IMvxViewModel Get(int index)
        {
            lock (_cache)
                return _cache.TryGetValue(index, out var viewModel) ? viewModel : null;
        }

        public void Remove(int index)
        {
            lock (_cache)
                _cache.Remove(index);
        }
    }

    /// <summary>Puts a view model request into an intent and gets the view model back out of it.</summary>
    public interface IMvxAndroidViewModelRequestTranslator
    {
        Intent GetIntentFor(MvxViewModelRequest request, Type activityType, Context context);
        IMvxViewModel Load(Intent intent, IMvxBundle savedState, Type fallbackViewModelType);
    }

    public class MvxAndroidViewModelRequestTranslator : IMvxAndroidViewModelRequestTranslator
    {
        public const string ExtrasKey = "MvxLaunchData";
        public const string SubViewModelKey = "MvxSubViewModelKey";

        private sealed class LaunchData
        {
            public string ViewModelType { get; set; }
            public IDictionary<string, string> ParameterValues { get; set; }
            public IDictionary<string, string> PresentationValues { get; set; }
        }

        public virtual Intent GetIntentFor(MvxViewModelRequest request, Type activityType, Context context)
        {
            var intent = new Intent(context ?? global::Android.AndroidHost.Application, activityType);
            var data = new LaunchData
            {
                ViewModelType = request.ViewModelType?.AssemblyQualifiedName,
                ParameterValues = request.ParameterValues,
                PresentationValues = request.PresentationValues
            };
            intent.PutExtra(ExtrasKey, JsonConvert.SerializeObject(data));
            if (request is MvxViewModelInstanceRequest instanceRequest && instanceRequest.ViewModelInstance != null
                && Mvx.IoCProvider.TryResolve<IMvxChildViewModelCache>(out var cache))
            {
                intent.PutExtra(SubViewModelKey, cache.Cache(instanceRequest.ViewModelInstance));
            }
            if (!(context is Activity))
                intent.AddFlags(ActivityFlags.NewTask);
            return intent;
        }

        public virtual IMvxViewModel Load(Intent intent, IMvxBundle savedState, Type fallbackViewModelType)
        {
            var extras = intent?.Extras;
            if (extras != null && extras.ContainsKey(SubViewModelKey) && Mvx.IoCProvider.TryResolve<IMvxChildViewModelCache>(out var cache))
            {
                var index = extras.GetInt(SubViewModelKey);
                var cached = cache.Get(index);
                if (cached != null)
                {
                    cache.Remove(index);
                    return cached;
                }
            }
            if (!Mvx.IoCProvider.TryResolve<IMvxViewModelLoader>(out var loader))
                return null;
            MvxViewModelRequest request = null;
            var text = extras?.GetString(ExtrasKey);
            if (!string.IsNullOrEmpty(text))
            {
                var data = JsonConvert.DeserializeObject<LaunchData>(text);
                var type = data?.ViewModelType == null ? null : Type.GetType(data.ViewModelType);
                if (type != null)
                    request = new MvxViewModelRequest(type) { ParameterValues = data.ParameterValues, PresentationValues = data.PresentationValues };
            }
            if (request == null && fallbackViewModelType != null && typeof(IMvxViewModel).IsAssignableFrom(fallbackViewModelType)
                && !fallbackViewModelType.IsAbstract && !fallbackViewModelType.IsInterface && !fallbackViewModelType.ContainsGenericParameters)
                request = new MvxViewModelRequest(fallbackViewModelType);
            return request == null ? null : loader.LoadViewModel(request, savedState);
        }

        /// <summary>An activity's view model: the one kept over a re-creation, else the one the intent carries.</summary>
        public static IMvxViewModel LoadForActivity(Activity activity, Bundle savedInstanceState, Type fallbackViewModelType)
        {
            if (savedInstanceState != null && Mvx.IoCProvider.TryResolve<IMvxSingleViewModelCache>(out var single))
            {
                var kept = single.GetAndClear(savedInstanceState);
                if (kept != null)
                    return kept;
            }
            IMvxBundle savedState = null;
            if (savedInstanceState != null && Mvx.IoCProvider.TryResolve<IMvxSavedStateConverter>(out var converter))
                savedState = converter.Read(savedInstanceState);
            var translator = Mvx.IoCProvider.TryResolve<IMvxAndroidViewModelRequestTranslator>(out var t) ? t : new MvxAndroidViewModelRequestTranslator();
            try
            {
                return translator.Load(activity.Intent, savedState, fallbackViewModelType);
            }
            catch (Exception ex)
            {
                MvxLog.Error($"loading the view model of {activity.GetType().Name} failed: {ex}");
                return null;
            }
        }
    }

    public static class MvxFragmentTypeExtensions
    {
        /// <summary>The fragment's Java-style class name (lower-case namespace + type name), used as its tag.</summary>
        public static string FragmentJavaName(this Type fragmentType)
        {
            var ns = fragmentType.Namespace;
            if (string.IsNullOrEmpty(ns))
                return fragmentType.Name;
            return ns.ToLowerInvariant() + "." + fragmentType.Name;
        }
    }
}
