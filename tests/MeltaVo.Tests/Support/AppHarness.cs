using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using MileFen.Core.Enums;
using MileFen.Core.Services.Dialogs;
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
    /// Starts the replacement backend on a free loopback port and the app core the way 001's Setup does
    /// (MvxInject property injection, the platform registrations, App.Initialize, the app start), in a
    /// fresh data folder. Only what 001 registers and cannot yet is stood in for, below.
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
        public RecordingPresenter Presenter { get; } = new RecordingPresenter();
        public RecordingToasts Toasts { get; } = new RecordingToasts();

        public static async Task<AppHarness> StartAsync()
        {
            var harness = new AppHarness();
            Environment.SetEnvironmentVariable("MELTAVO_DATA_DIR", Path.Combine(RunDir, Guid.NewGuid().ToString("N")));
            foreach (var db in Directory.GetFiles(Path.Combine(RunDir, "Documents"), "*.db"))
            {
                using var connection = new SQLite.SQLiteConnection(db);
                foreach (var table in connection.QueryScalars<string>("SELECT name FROM sqlite_master WHERE type = 'table'"))
                    connection.Execute($"DELETE FROM \"{table}\"");
            }

            harness.Backend = await MobileApiServer.StartAsync("http://127.0.0.1:0");
            harness.Store = MobileApiServer.StoreOf(harness.Backend);

            MvxIoCProvider.ClearAllSingletons();
            var setup = new TestSetup(harness, MobileApiServer.AddressOf(harness.Backend));
            setup.InitializePrimary();
            setup.InitializeSecondary();
            await Mvx.IoCProvider.Resolve<IMvxAppStart>().StartAsync();
            return harness;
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
                iocProvider.LazyConstructAndRegisterSingleton<IDialogService, DialogService>();
            }

            protected override IMvxViewDispatcher CreateViewDispatcher()
            {
                Mvx.IoCProvider.RegisterSingleton<ICustomViewPresenter>(_harness.Presenter);
                return new MvxViewDispatcher(_harness.Presenter);
            }
        }
    }

    /// <summary>Stands in for 001's AndroidEnvironmentService: answers from the &lt;meta-data&gt; of 001's AndroidManifest.xml, with the backend's address.</summary>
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

    /// <summary>001's DroidScreenTracker adds only Android details to this base.</summary>
    public sealed class TestScreenTracker : ScreenTracker { }

    /// <summary>Stands in for the toasts 001 draws: records their text and state.</summary>
    public sealed class RecordingToasts : IToastService
    {
        public List<(string Text, ToastState State)> Shown { get; } = new List<(string, ToastState)>();

        public Task ShowToast(string text, ToastState toastState = ToastState.Success, ToastDuration toastDuration = ToastDuration.Long)
        {
            lock (Shown) Shown.Add((text, toastState));
            return Task.CompletedTask;
        }

        public Task ShowToastWithAction(string text, string buttonText, Func<Task> action, ToastState toastState = ToastState.Success, ToastDuration toastDuration = ToastDuration.Long)
            => ShowToast(text, toastState, toastDuration);
    }

    /// <summary>
    /// Stands in for 001's presenter: keeps a stack of the view models shown (a "Clearbackstack" request
    /// clears it), runs the view lifecycle a view would, and records what was shown and closed.
    /// </summary>
    public sealed class RecordingPresenter : MvxViewPresenter, ICustomViewPresenter
    {
        private readonly List<IMvxViewModel> _stack = new List<IMvxViewModel>();

        public List<Type> Shown { get; } = new List<Type>();
        public List<Type> Closed { get; } = new List<Type>();
        public IMvxViewModel CurrentViewModel { get { lock (_stack) return _stack.LastOrDefault(); } }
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
