/*
 * Configures MvvmCross for the Android app. It chooses attribute-based property injection and
 * registers the platform implementations of the core service interfaces in the IoC container. It
 * also maps short layout prefixes to view namespaces, adds custom binding factories and value
 * converters, builds the fragments presenter, and routes framework logging through Serilog to the
 * Android log. The framework calls these overrides itself during setup, and the last step of
 * InitializeFirstChance depends on the device info service registered earlier in that method.
 */
using Android.Content;
using Android.Provider;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.Exceptions;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Plugin;
using MileFen.Droid.Bindings;
using MileFen.Droid.Source.Services.NativeViewCreation;
using MileFen.Core.Services.ActionMenus;
using MileFen.Core.Services.Dialogs;
using MileFen.Core.Services.NativeViewCreation;
using MileFen.Core.Services.Toasts;
using MeltaVo.Core;
using MeltaVo.Core.Code.Common.Services.BackgroundServiceControl;
using MeltaVo.Core.Code.Common.Services.BadgeCount;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Services.FileSystem;
using MeltaVo.Core.Code.Common.Services.ImageService;
using MeltaVo.Core.Code.Common.Services.Location;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Services.Permissions;
using MeltaVo.Core.Code.Common.Services.ReverseGeolocating;
using MeltaVo.Core.Code.Common.Syncing.Interfaces;
using MeltaVo.Core.Code.Schedule.ScheduleExport.CalendarService;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.Plugins.PushNotifications;
using MeltaVo.Core.Plugins.ScreenTracking;
using MeltaVo.Core.Plugins.Timers;
using MeltaVo.Core.Plugins.TutorialOverlay;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Common.Presenter;
using MeltaVo.Droid.Code.Common.Services.BackgroundServiceControl;
using MeltaVo.Droid.Code.Common.Services.BadgeCount;
using MeltaVo.Droid.Code.Common.Services.DeviceInfo;
using MeltaVo.Droid.Code.Common.Services.Environment;
using MeltaVo.Droid.Code.Common.Services.FileSystem;
using MeltaVo.Droid.Code.Common.Services.ImageService;
using MeltaVo.Droid.Code.Common.Services.Location;
using MeltaVo.Droid.Code.Common.Services.Permissions;
using MeltaVo.Droid.Code.Common.Services.ReverseGeolocating;
using MeltaVo.Droid.Code.Common.Services.SaveAndRestore;
using MeltaVo.Droid.Code.Common.SingleViewModelCache;
using MeltaVo.Droid.Code.Common.Syncing;
using MeltaVo.Droid.Source.Base.MvxAppStateManagement;
using MeltaVo.Droid.Source.Controls.Mvx;
using MeltaVo.Droid.Source.Factories.DrawableFactory;
using MeltaVo.Droid.Source.Plugins.AppInteraction;
using MeltaVo.Droid.Source.Plugins.PushNotifications;
using MeltaVo.Droid.Source.Plugins.ScreenTracking;
using MeltaVo.Droid.Source.Plugins.Timers;
using MeltaVo.Droid.Source.Plugins.TutorialOverlay;

using MeltaVo.Droid.Source.Services;
using MeltaVo.Droid.Source.Widgets.Mvx;
using System.Collections.Generic;
using Microsoft.AppCenter;
using ActionMenuService = MileFen.Core.Services.ActionMenus.ActionMenuService;
using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;
using AndroidEnvironmentService = MeltaVo.Droid.Code.Common.Services.Environment.AndroidEnvironmentService;
using AndroidDeviceInfoService = MeltaVo.Droid.Code.Common.Services.DeviceInfo.AndroidDeviceInfoService;

namespace MeltaVo.Droid
{
        /// <summary>
        /// Most overrides call the MvvmCross base step first and add app-specific registrations
        /// afterwards; CreatePluginManager instead registers its services before delegating to the
        /// base.
        /// </summary>
        public class Setup : MvxAndroidSetup<App>
    {
        /// <summary>
        /// With MvxInject, the container fills only properties marked with the MvxInject attribute
        /// when it constructs objects, rather than every resolvable property.
        /// </summary>
        protected override IMvxIocOptions CreateIocOptions()
        {
            return new MvxIocOptions
            {
                          PropertyInjectorOptions = MvxPropertyInjectorOptions.MvxInject
            };
        }

        protected override void InitializeFirstChance(IMvxIoCProvider iocProvider)
        {
            base.InitializeFirstChance(iocProvider);

            // This instance is separate from the one created in the application's OnCreate; Init
            // runs before registration so consumers resolve an initialised service and
            // GcmTrackingID can be read below.
            var environmentService = new AndroidEnvironmentService(ApplicationContext);
            environmentService.Init();

            // LazyConstructAndRegisterSingleton defers construction until the first resolve, so
            // these services may depend on registrations made later in this method; the
            // RegisterSingleton lines create their instances immediately instead.
            iocProvider.LazyConstructAndRegisterSingleton<IMvxSingleViewModelCache, OverrideSingleViewModelCache>();
            iocProvider.LazyConstructAndRegisterSingleton<IMvxJsonConverter, MvvmCross.Plugin.Json.MvxJsonConverter>();
            iocProvider.RegisterSingleton<IEnvironmentService>(environmentService);
            // Built eagerly with the tracking id from the environment service, so
            // environmentService must already be initialised above.
            iocProvider.RegisterSingleton<IGoogleAnalyticsService> (new AndroidGoogleAnalyticsService (environmentService.GcmTrackingID, ApplicationContext));
            iocProvider.RegisterSingleton<IDeviceInfoService>(new AndroidDeviceInfoService());
            iocProvider.RegisterSingleton<IAppStateManager>(new DroidAppStateManager(ApplicationContext));
            iocProvider.LazyConstructAndRegisterSingleton<IPushSyncTimerManager, PushSyncTimerManager>();
            iocProvider.LazyConstructAndRegisterSingleton<ICalendarService, CalendarService>();
            iocProvider.LazyConstructAndRegisterSingleton<IPushNotificationChecker, PushNotificationChecker>();
            iocProvider.LazyConstructAndRegisterSingleton<IScreenTracker, DroidScreenTracker>();
            iocProvider.RegisterSingleton<IDrawableFactory> (new PostLollipopDrawableFactory());
            iocProvider.LazyConstructAndRegisterSingleton<IReverseGeolocatingService, ReverseGeolocatingService>();
            iocProvider.LazyConstructAndRegisterSingleton<IPermissionsService, PermissionsService>();
            iocProvider.LazyConstructAndRegisterSingleton<ISaveAndRestoreService, SaveAndRestoreService>();
            iocProvider.LazyConstructAndRegisterSingleton<IBackgroundServiceControlService, BackgroundServiceControlService>();
            iocProvider.LazyConstructAndRegisterSingleton<ILocationService, LocationService>();
            iocProvider.LazyConstructAndRegisterSingleton<INativeViewCreationService, NativeViewCreationService>();
            iocProvider.LazyConstructAndRegisterSingleton<IToastService, ToastService>();
            iocProvider.LazyConstructAndRegisterSingleton<IDialogService, DialogService>();
            iocProvider.LazyConstructAndRegisterSingleton<IImageService, ImageService>();
            iocProvider.LazyConstructAndRegisterSingleton<IFileSystemUtilService, FileSystemUtilService>();
            iocProvider.LazyConstructAndRegisterSingleton<IBadgeCountService, BadgeCountService>();
            iocProvider.LazyConstructAndRegisterSingleton<IActionMenuService, ActionMenuService>();

            // Resolution works here only because AndroidDeviceInfoService was registered above; a
            // null service or an empty id leaves the App Center user id unset.
            var androidId = DependencyUtils.Resolve<IDeviceInfoService>()?.DeviceId;
            if (!string.IsNullOrEmpty(androidId))
                AppCenter.SetUserId(androidId);
        }

        /// <summary>
        /// Lets layout XML use short prefixes; for example, a DaldarenGroep.X element maps to the
        /// view meltavo.droid.source.controls.X. Keys are added to the base dictionary, overwriting
        /// any same-named entry.
        /// </summary>
        protected override IDictionary<string, string> ViewNamespaceAbbreviations
        {
            get
            {
                IDictionary<string, string> namespaces = base.ViewNamespaceAbbreviations;
                namespaces["DaldarenGroep"] = "meltavo.droid.source.controls";
                namespaces["DaldarenGroepLayouts"] = "meltavo.droid.source.layouts";
                namespaces["DaldarenGroepMenu"] = "meltavo.droid.source.navigation";
                namespaces["Widgets"] = "meltavo.droid.source.widgets";
                return namespaces;
            }
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            base.FillTargetFactories(registry);
            // Custom widget, control and helper binding factories are added after the defaults
            // from the base call.
            MvxWidgetBidingFactory.RegisterWidgetBindingFactories(registry);
            MvxControlBindingFactory.RegisterControlBindingFactories(registry);
            BindingsHelper.RegisterBindings(registry);
        }

        protected override void FillValueConverters(IMvxValueConverterRegistry registry)
        {
            // Base converters are registered first, then the app's own set.
            base.FillValueConverters(registry);
            // Legacy generic converter design
            BindingsHelper.RegisterLanvevexValueConverters(registry);
        }

        protected override IMvxPluginManager CreatePluginManager(IMvxIoCProvider iocProvider)
        {
            // Plugin-facing services are registered before the base creates the plugin manager.
            iocProvider.LazyConstructAndRegisterSingleton<IAppInteraction, AppInteraction>();
            iocProvider.LazyConstructAndRegisterSingleton<ITutorialOverlay, TutorialOverlay>();
            iocProvider.RegisterSingleton<ITimerFactory> (new DroidTimerFactory());
            return base.CreatePluginManager(iocProvider);
        }

        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            var presenter = new CustomFragmentsPresenter(AndroidViewAssemblies);
            // The same presenter instance is also registered as ICustomViewPresenter, so code
            // resolving that interface reaches the presenter the framework uses.
            Mvx.IoCProvider.RegisterSingleton<ICustomViewPresenter>(presenter);
            return presenter;
        }

        protected override ILoggerProvider CreateLogProvider()
        {
            // A provider created without a logger writes through the global Serilog logger
            // configured in CreateLogFactory.
            return new Serilog.Extensions.Logging.SerilogLoggerProvider();
        }

        protected override ILoggerFactory CreateLogFactory()
        {
            // The global Serilog logger is set before the factory is created because a
            // SerilogLoggerFactory built without a logger writes to Serilog.Log.Logger; Verbose
            // lets every level reach the Android log.
            Serilog.Log.Logger = new Serilog.LoggerConfiguration()
                .MinimumLevel.Verbose()
                .WriteTo.AndroidLog()
                .CreateLogger();

            return new Serilog.Extensions.Logging.SerilogLoggerFactory();
        }
    }
}
