using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using MileFen.Core.Enums;
using MileFen.Core.Definitions.Molecules.ActionMenus;
using MileFen.Core.Definitions.Molecules.Dialogs;
using MileFen.Core.Definitions.Molecules.Toasts;
using MileFen.Core.Services.Dialogs;
using MileFen.Core.Services.NativeViewCreation;
using MileFen.Core.Services.Toasts;
using MobileApi;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using MeltaVo.Core;
using MeltaVo.Core.Code.Account;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Services.Permissions;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.Plugins.ScreenTracking;
using MeltaVo.Core.Services;
using Xunit;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;
using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;

namespace MeltaVo.Tests.Support
{
    /// <summary>Tests that start the app share static state (Mvx IoC, environment variables): they run one at a time.</summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class AppCollection
    {
        public const string Name = "app";
    }

    /// <summary>
    /// Starts the replacement backend on a free loopback port and the app core the way MeltaVo.Droid's Setup does
    /// (MvxInject property injection, the platform registrations, App.Initialize, the app start), in a
    /// fresh data folder. Only what MeltaVo.Droid registers and cannot yet is stood in for, below.
    /// </summary>
    public sealed class AppHarness : IAsyncDisposable
    {
        // sqlite-net keeps its table mappings in a static field, so DatabaseService creates each table only
        // once per process: the run keeps one SQLite folder ($HOME/Documents) and each test empties its
        // tables; everything else (preferences, files) gets a fresh folder per test.
        private static readonly string RunDir = Path.Combine(Path.GetTempPath(), "meltavo-tests-" + Guid.NewGuid().ToString("N"));

        static AppHarness()
        {
            Directory.CreateDirectory(Path.Combine(RunDir, "Documents"));
            Environment.SetEnvironmentVariable("HOME", RunDir);
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(RunDir, true); } catch (IOException) { } };
        }

        public WebApplication Backend { get; private set; }
        public Store Store { get; private set; }
        public RecordingPresenter Presenter { get; private set; } = new RecordingPresenter();
        public RecordingToasts Toasts { get; } = new RecordingToasts();
        public RecordingDialogs Dialogs { get; } = new RecordingDialogs();
        public RecordingAppInteraction Messages { get; } = new RecordingAppInteraction();

        public static async Task<AppHarness> StartAsync()
        {
            var harness = new AppHarness();
            FreshInstall();

            harness.Backend = await MobileApiServer.StartAsync("http://127.0.0.1:0");
            harness.Store = MobileApiServer.StoreOf(harness.Backend);
            await harness.StartCoreAsync();
            return harness;
        }

        /// <summary>Empties the app's data, as on a fresh install: a new preferences/files folder, empty SQLite tables.</summary>
        public static void FreshInstall()
        {
            Environment.SetEnvironmentVariable("MELTAVO_DATA_DIR", Path.Combine(RunDir, Guid.NewGuid().ToString("N")));
            foreach (var db in Directory.GetFiles(Path.Combine(RunDir, "Documents"), "*.db"))
            {
                using var connection = new SQLite.SQLiteConnection(db);
                foreach (var table in connection.QueryScalars<string>("SELECT name FROM sqlite_master WHERE type = 'table'"))
                    connection.Execute($"DELETE FROM \"{table}\"");
            }
        }

        /// <summary>Starts the core again over the same backend and stored data, as the next launch of the app does; the screens start anew.</summary>
        public Task RestartAsync()
        {
            Presenter = new RecordingPresenter();
            return StartCoreAsync();
        }

        private async Task StartCoreAsync()
        {
            MvxIoCProvider.ClearAllSingletons();
            HostApp.ForgetStaticServices();
            var setup = new TestSetup(this, MobileApiServer.AddressOf(Backend));
            setup.InitializePrimary();
            setup.InitializeSecondary();
            await Mvx.IoCProvider.Resolve<IMvxAppStart>().StartAsync();
            // MeltaVo.Droid's DroidAppStateManager reports the app in the foreground once its first screen shows.
            await Mvx.IoCProvider.Resolve<ICustomNavigationService>().AppWentToForegroundAsync();
        }

        public T Resolve<T>() where T : class => Mvx.IoCProvider.Resolve<T>();

        /// <summary>Logs in as the user does (login screen, Proceed) and returns the PIN setup screen shown next.</summary>
        public async Task<PincodeSetupViewModel> LogInAsync(string username, string password)
        {
            await Resolve<ICustomNavigationService>().Navigate<LoginViewModel>();
            var login = (LoginViewModel)Presenter.CurrentViewModel;
            login.Username = username;
            login.Password = password;
            await login.ProceedCommand.ExecuteAsync();
            return (PincodeSetupViewModel)Presenter.CurrentViewModel;
        }

        /// <summary>Logs in and sets the PIN 1234 twice on the PIN setup screen, as the user does; home follows.</summary>
        public async Task LogInWithPincodeAsync(string username, string password)
        {
            var pincodeSetup = await LogInAsync(username, password);
            for (var i = 0; i < 2; i++)
            {
                pincodeSetup.CurrentPincode = "1234";
                await pincodeSetup.PincodeCompleteCommand.ExecuteAsync();
            }
            await pincodeSetup.LoaderTask.Task;
        }

        /// <summary>Waits (up to 5 s) until a screen of type T is on top: screens opened from a view model's async lifecycle (ViewAppeared) come a moment later.</summary>
        public async Task<T> WaitForAsync<T>() where T : class
        {
            for (var i = 0; i < 100 && !(Presenter.CurrentViewModel is T); i++)
                await Task.Delay(50);
            return Presenter.CurrentViewModel as T;
        }

        public async ValueTask DisposeAsync()
        {
            await Backend.StopAsync();
            await Backend.DisposeAsync();
            MvxIoCProvider.ClearAllSingletons();
        }

        private sealed class TestSetup : MvvmCross.Core.MvxSetup<App>
        {
            private readonly AppHarness _harness;
            private readonly string _baseUrl;

            public TestSetup(AppHarness harness, string baseUrl)
            {
                _harness = harness;
                _baseUrl = baseUrl;
            }

            protected override IMvxIocOptions CreateIocOptions() =>
                new MvxIocOptions { PropertyInjectorOptions = MvxPropertyInjectorOptions.MvxInject };

            protected override void InitializeFirstChance(IMvxIoCProvider iocProvider)
            {
                base.InitializeFirstChance(iocProvider);
                var environmentService = new ManifestEnvironmentService(_baseUrl);
                environmentService.Init();
                iocProvider.RegisterSingleton<IEnvironmentService>(environmentService);
                iocProvider.RegisterSingleton<IGoogleAnalyticsService>(new NoGoogleAnalytics());
                iocProvider.RegisterSingleton<IDeviceInfoService>(new TestDeviceInfo());
                iocProvider.RegisterSingleton<IScreenTracker>(new TestScreenTracker());
                iocProvider.RegisterSingleton<IToastService>(_harness.Toasts);
                iocProvider.RegisterSingleton<INativeViewCreationService>(_harness.Dialogs);
                iocProvider.RegisterSingleton<IAppInteraction>(_harness.Messages);
                iocProvider.LazyConstructAndRegisterSingleton<IDialogService, DialogService>();
                iocProvider.LazyConstructAndRegisterSingleton<MileFen.Core.Services.ActionMenus.IActionMenuService, MileFen.Core.Services.ActionMenus.ActionMenuService>();
                iocProvider.LazyConstructAndRegisterSingleton<IPermissionsService, TestPermissionsService>();
                iocProvider.RegisterSingleton<MeltaVo.Core.Plugins.TutorialOverlay.ITutorialOverlay>(new NoTutorialOverlay());
                iocProvider.LazyConstructAndRegisterSingleton<MeltaVo.Core.Code.Common.Services.Location.ILocationService, TestLocationService>();
            }

            protected override IMvxViewDispatcher CreateViewDispatcher()
            {
                Mvx.IoCProvider.RegisterSingleton<ICustomViewPresenter>(_harness.Presenter);
                return new MvxViewDispatcher(_harness.Presenter);
            }
        }
    }

    /// <summary>Stands in for MeltaVo.Droid's AndroidEnvironmentService: answers from the &lt;meta-data&gt; of MeltaVo.Droid's AndroidManifest.xml, with the backend's address.</summary>
    public sealed class ManifestEnvironmentService : AbstractEnvironmentService
    {
        private static readonly XNamespace Android = "http://schemas.android.com/apk/res/android";
        private readonly XDocument _manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"));
        private readonly string _baseUrl;

        public ManifestEnvironmentService(string baseUrl) => _baseUrl = baseUrl;

        public override string GetCustomPropertyAsString(string key) =>
            key == "MobileApiBaseUrl" ? _baseUrl : _manifest.Descendants("meta-data")
                .FirstOrDefault(m => (string)m.Attribute(Android + "name") == key)?.Attribute(Android + "value")?.Value;

        public override string ApplicationPackageName => (string)_manifest.Root.Attribute("package");
    }

    public sealed class TestDeviceInfo : IDeviceInfoService
    {
        public string EncryptionKey => "test-key";
        public string DeviceId => "test-device-1";
        public string PhoneModel => "Test";
        public string PhoneDevice => "test";
        public string OsVersion => "14";
        public RuntimePlatform RuntimePlatform => RuntimePlatform.Android;
        public string Platform => "Android";
        public string AppVersion => "1.0";
        public MeltaVo.Core.Model.AppVersion Version => new MeltaVo.Core.Model.AppVersion(1, 0, 0);
        public string BuildNumber => "1";
        public bool DoesSupportFingerprint => false;
        public bool DoesSupportFaceRecognition => false;
        public int AndroidSdkVersion => 34;
    }

    public sealed class NoGoogleAnalytics : IGoogleAnalyticsService
    {
        public void Send(string eventName, Dictionary<string, object> parameters) { }
        public void SetFirebaseUserScopeDimensions(Dictionary<string, string> dimensions) { }
    }

    /// <summary>
    /// Stands in for the MileFen dialogs MeltaVo.Droid creates (NativeViewCreationService): each dialog is a view
    /// that keeps what is set on it; the test clicks its buttons. Toasts and action menus are not made here.
    /// </summary>
    public sealed class RecordingDialogs : INativeViewCreationService
    {
        public List<IDialog> Shown { get; } = new List<IDialog>();
        public IDialog Last { get { lock (Shown) return Shown.LastOrDefault(); } }

        public IDialog CreateSingleButtonDialog() => ViewStandIn.Create<IDialog>(this);
        public IDoubleButtonDialog CreateDoubleButtonDialog() => ViewStandIn.Create<IDoubleButtonDialog>(this);
        public IDialog CreateTripleButtonDialog() => ViewStandIn.Create<IDialog>(this);
        public IToast CreateToast() => null;
        public IToast CreateToastWithAction() => null;
        public IActionMenu CreateActionMenu() => null;

        /// <summary>A view of interface T: properties keep their values, interface-typed parts are views too, Show records a dialog.</summary>
        public class ViewStandIn : DispatchProxy
        {
            private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
            private RecordingDialogs _owner;

            public static T Create<T>(RecordingDialogs owner) where T : class
            {
                var view = Create<T, ViewStandIn>();
                ((ViewStandIn)(object)view)._owner = owner;
                return view;
            }

            protected override object Invoke(MethodInfo method, object[] args)
            {
                var name = method.Name;
                if (name.StartsWith("set_")) { _values[name.Substring(4)] = args[0]; return null; }
                if (name.StartsWith("get_") && _values.TryGetValue(name.Substring(4), out var value)) return value;
                if (name == "Show" && this is IDialog dialog) lock (_owner.Shown) _owner.Shown.Add(dialog);
                var type = method.ReturnType;
                if (type == typeof(Task)) return Task.CompletedTask;
                if (type.IsInterface && name.StartsWith("get_"))
                    return _values[name.Substring(4)] = typeof(ViewStandIn).GetMethod(nameof(Create)).MakeGenericMethod(type).Invoke(null, new object[] { _owner });
                return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            }
        }
    }

    /// <summary>Stands in for MeltaVo.Droid's AppInteraction (the older screens' message boxes): records title and text; the test clicks the box's button.</summary>
    public sealed class RecordingAppInteraction : IAppInteraction
    {
        public List<(string Title, string Message)> Shown { get; } = new List<(string, string)>();
        public Func<Task> LastAction { get; private set; }

        private void Record(string title, string message, Func<Task> action = null)
        {
            lock (Shown) { Shown.Add((title, message)); LastAction = action; }
        }

        public void PopTextShort(string text, bool keepMessage = false) => Record(null, text);
        public void PopTextLong(string text, bool keepMessage = false) => Record(null, text);
        public void ShowMessageWithDuration(string message, bool closable, int duration, Action onClosed) => Record(null, message);
        public void ShowMessageWithDuration(string title, string message, bool closable, int duration, Action onClosed) => Record(title, message);
        public void ShowMessage(string title, string message, Action onClosed = null) => Record(title, message);
        public void ShowActionBox(string message, MessageOption positiveAction, Func<Task> onIgnoreAction) => Record(null, message, positiveAction?.Action);
        public void ShowActionBox(string title, string message, MessageOption positiveAction, Func<Task> onIgnoreAction = null) => Record(title, message, positiveAction?.Action);
        public void ShowActionBox(string title, string message, MessageOption positiveAction, MessageOption negativeAction, Func<Task> onIgnoreAction = null) => Record(title, message, positiveAction?.Action);
        public void ShowNotificationAlert(string iconName, string title, string message, Action action) => Record(title, message);
    }

    /// <summary>As MeltaVo.Droid's PermissionsService: the core's base (asks through the permissions stand-in), no location settings.</summary>
    public sealed class TestPermissionsService : AbstractPermissionsService
    {
        protected override bool CanOpenLocationSettings => false;
        protected override Task<bool> TryOpenLocationSettingsAsync() => Task.FromResult(false);
    }

    /// <summary>As MeltaVo.Droid's LocationService: the core's base, without the blocking loader it draws.</summary>
    public sealed class TestLocationService : MeltaVo.Core.Code.Common.Services.Location.AbstractLocationService
    {
        protected override MileFen.Core.Definitions.Molecules.Loaders.IBlockingLoader GetBlockingLoader() => null;
    }

    /// <summary>Stands in for MeltaVo.Droid's TutorialOverlay (a view drawn over the screen): nothing is drawn, so it is never closed.</summary>
    public sealed class NoTutorialOverlay : MeltaVo.Core.Plugins.TutorialOverlay.ITutorialOverlay
    {
        public void Show(string buttonTitle, string text, int x, int y, int height, Action onClosed) { }
        public void Hide() { }
    }

    /// <summary>MeltaVo.Droid's DroidScreenTracker adds only Android details to this base.</summary>
    public sealed class TestScreenTracker : ScreenTracker { }

    /// <summary>Stands in for the toasts MeltaVo.Droid draws: records their text and state.</summary>
    public sealed class RecordingToasts : IToastService
    {
        public List<(string Text, ToastState State)> Shown { get; } = new List<(string, ToastState)>();

        public Task ShowToast(string text, ToastState toastState = ToastState.Success, ToastDuration toastDuration = ToastDuration.Long)
        {
            lock (Shown) Shown.Add((text, toastState));
            return Task.CompletedTask;
        }

        /// <summary>The action of the last toast with an action (e.g. undo), as its button would run it.</summary>
        public Func<Task> LastAction { get; private set; }

        public Task ShowToastWithAction(string text, string buttonText, Func<Task> action, ToastState toastState = ToastState.Success, ToastDuration toastDuration = ToastDuration.Long)
        {
            LastAction = action;
            return ShowToast(text, toastState, toastDuration);
        }
    }

    /// <summary>
    /// Stands in for MeltaVo.Droid's presenter: keeps a stack of the view models shown (a "Clearbackstack" request
    /// clears it), runs the view lifecycle a view would, and records what was shown and closed.
    /// </summary>
    public sealed class RecordingPresenter : MvxViewPresenter, ICustomViewPresenter
    {
        private readonly List<IMvxViewModel> _stack = new List<IMvxViewModel>();

        public List<Type> Shown { get; } = new List<Type>();
        public List<Type> Closed { get; } = new List<Type>();
        public IMvxViewModel CurrentViewModel { get { lock (_stack) return _stack.LastOrDefault(); } }
        /// <summary>The last shown view model of type T still open (e.g. a tab a tab bar navigated to).</summary>
        public T Open<T>() where T : class, IMvxViewModel { lock (_stack) return _stack.OfType<T>().LastOrDefault(); }
        public bool IsRootPageVisible { get { lock (_stack) return _stack.Count <= 1; } }
        public event EventHandler OnViewChanged;

        public override Task<bool> Show(MvxViewModelRequest request)
        {
            var viewModel = (request as MvxViewModelInstanceRequest)?.ViewModelInstance;
            lock (_stack)
            {
                if (request.PresentationValues?.ContainsKey("Clearbackstack") == true)
                    _stack.Clear();
                _stack.Add(viewModel);
                Shown.Add(request.ViewModelType ?? viewModel?.GetType());
            }
            viewModel?.ViewCreated();
            viewModel?.ViewAppearing();
            viewModel?.ViewAppeared();
            OnViewChanged?.Invoke(this, EventArgs.Empty);
            return Task.FromResult(true);
        }

        public override Task<bool> Close(IMvxViewModel viewModel)
        {
            lock (_stack)
            {
                if (!_stack.Remove(viewModel))
                    return Task.FromResult(false);
                Closed.Add(viewModel.GetType());
            }
            viewModel.ViewDisappearing();
            viewModel.ViewDisappeared();
            viewModel.ViewDestroy();
            OnViewChanged?.Invoke(this, EventArgs.Empty);
            return Task.FromResult(true);
        }

        public override async Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            if (await HandlePresentationChange(hint))
                return true;
            return hint is MvxClosePresentationHint close && await Close(close.ViewModelToClose);
        }
    }
}
