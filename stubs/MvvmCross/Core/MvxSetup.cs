// Stands in for MvvmCross (MvvmCross.Core.MvxSetup / MvxSetupSingleton): the start-up sequence that
// creates the IoC container, loads the plugins, registers the view model loader, view dispatcher,
// views, binding registries and navigation service, and initializes the app. Platform setups
// (e.g. the Android stand-in) derive from it and fill in the view dispatcher and presenter.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.Logging;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin;
using MvvmCross.Plugin.Visibility;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Core
{
    public enum MvxSetupState
    {
        Uninitialized,
        InitializingPrimary,
        InitializedPrimary,
        InitializingSecondary,
        Initialized
    }

    public interface IMvxSetup
    {
        MvxSetupState State { get; }
        void InitializePrimary();
        void InitializeSecondary();
        IEnumerable<Assembly> GetViewAssemblies();
        IEnumerable<Assembly> GetViewModelAssemblies();
    }

    public abstract class MvxSetup : IMvxSetup
    {
        private static Type _registeredSetupType;

        /// <summary>Names the setup class MvxSetup.Instance() / MvxSetupSingleton create.</summary>
        public static void RegisterSetupType<TMvxSetup>(params Assembly[] assemblies) where TMvxSetup : MvxSetup, new()
        {
            _registeredSetupType = typeof(TMvxSetup);
            ExtraViewAssemblies = assemblies ?? Array.Empty<Assembly>();
        }

        protected static Assembly[] ExtraViewAssemblies { get; private set; } = Array.Empty<Assembly>();

        public static IMvxSetup Instance()
        {
            if (_registeredSetupType == null)
                throw new Exceptions.MvxException("No setup type registered (MvxSetup.RegisterSetupType<T>())");
            return (IMvxSetup)Activator.CreateInstance(_registeredSetupType);
        }

        public MvxSetupState State { get; protected set; } = MvxSetupState.Uninitialized;

        protected IMvxIoCProvider IocProvider { get; private set; }

        protected ILoggerFactory LoggerFactory { get; private set; }

        public virtual void InitializePrimary()
        {
            if (State != MvxSetupState.Uninitialized)
                return;
            State = MvxSetupState.InitializingPrimary;
            IocProvider = InitializeIoC();
            InitializeLoggingServices(IocProvider);
            InitializeFirstChance(IocProvider);
            State = MvxSetupState.InitializedPrimary;
        }

        public virtual void InitializeSecondary()
        {
            if (State != MvxSetupState.InitializedPrimary)
                return;
            State = MvxSetupState.InitializingSecondary;
            var pluginManager = InitializePluginFramework(IocProvider);
            InitializeViewModelFramework(IocProvider);
            InitializeViewsContainer(IocProvider);
            InitializeViewDispatcher(IocProvider);
            InitializeViewLookup(IocProvider);
            InitializeBindingBuilder(IocProvider);
            InitializeNavigationService(IocProvider);
            var app = InitializeMvxApplication(IocProvider);
            InitializeApp(pluginManager, app);
            InitializeLastChance(IocProvider);
            State = MvxSetupState.Initialized;
        }

        // ----- IoC -----

        protected virtual IMvxIocOptions CreateIocOptions() => new MvxIocOptions();

        protected virtual IMvxIoCProvider InitializeIoC()
        {
            var ioc = MvxIoCProvider.Initialize(CreateIocOptions());
            ioc.RegisterSingleton<IMvxIoCProvider>(ioc);
            ioc.RegisterSingleton<IMvxSetup>(this);
            return ioc;
        }

        protected virtual void InitializeFirstChance(IMvxIoCProvider iocProvider)
        {
        }

        protected virtual void InitializeLastChance(IMvxIoCProvider iocProvider)
        {
        }

        // ----- logging -----

        protected virtual ILoggerProvider CreateLogProvider() => null;

        protected virtual ILoggerFactory CreateLogFactory() => null;

        protected virtual void InitializeLoggingServices(IMvxIoCProvider iocProvider)
        {
            LoggerFactory = CreateLogFactory();
            var provider = CreateLogProvider();
            if (LoggerFactory != null && provider != null)
                LoggerFactory.AddProvider(provider);
            if (LoggerFactory != null)
                iocProvider.RegisterSingleton<ILoggerFactory>(LoggerFactory);
        }

        // ----- plugins -----

        protected virtual IMvxPluginManager CreatePluginManager(IMvxIoCProvider iocProvider) => new MvxPluginManager(iocProvider);

        protected virtual IMvxPluginManager InitializePluginFramework(IMvxIoCProvider iocProvider)
        {
            var pluginManager = CreatePluginManager(iocProvider);
            iocProvider.RegisterSingleton<IMvxPluginManager>(pluginManager);
            LoadPlugins(pluginManager);
            return pluginManager;
        }

        /// <summary>Loads the messenger, JSON, file and web browser plugins (each only if its service is not registered yet).</summary>
        public virtual void LoadPlugins(IMvxPluginManager pluginManager)
        {
            // Only this fixed set of four plugins is loaded, whereas MvvmCross loads every plugin
            // type marked with MvxPluginAttribute in the assemblies it scans.
            var ioc = IocProvider ?? Mvx.IoCProvider;
            if (!ioc.CanResolve<Plugin.Messenger.IMvxMessenger>())
                pluginManager.EnsurePluginLoaded<Plugin.Messenger.MvxMessengerPlugin>();
            if (!ioc.CanResolve<IMvxJsonConverter>())
                pluginManager.EnsurePluginLoaded<Plugin.Json.MvxJsonPlugin>();
            if (!ioc.CanResolve<IMvxTextSerializer>())
                ioc.RegisterSingleton<IMvxTextSerializer>(() => ioc.Resolve<IMvxJsonConverter>());
            if (!ioc.CanResolve<Plugin.File.IMvxFileStore>())
                pluginManager.EnsurePluginLoaded<Plugin.File.MvxFilePlugin>();
            if (!ioc.CanResolve<Plugin.WebBrowser.IMvxWebBrowserTask>())
                pluginManager.EnsurePluginLoaded<Plugin.WebBrowser.MvxWebBrowserPlugin>();
        }

        // ----- view models, views, dispatching -----

        protected virtual IMvxViewModelLoader CreateViewModelLoader(IMvxIoCProvider iocProvider) => new MvxViewModelLoader(iocProvider);

        protected virtual void InitializeViewModelFramework(IMvxIoCProvider iocProvider)
            => iocProvider.RegisterSingleton<IMvxViewModelLoader>(CreateViewModelLoader(iocProvider));

        protected virtual IMvxViewsContainer CreateViewsContainer() => new MvxViewsContainer();

        protected virtual void InitializeViewsContainer(IMvxIoCProvider iocProvider)
        {
            var container = CreateViewsContainer();
            iocProvider.RegisterSingleton<IMvxViewsContainer>(container);
        }

        /// <summary>The platform's dispatcher (it also dispatches to the main thread).</summary>
        protected abstract IMvxViewDispatcher CreateViewDispatcher();

        protected virtual void InitializeViewDispatcher(IMvxIoCProvider iocProvider)
        {
            var dispatcher = CreateViewDispatcher();
            iocProvider.RegisterSingleton<IMvxViewDispatcher>(dispatcher);
            iocProvider.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(dispatcher);
            if (dispatcher is IMvxMainThreadDispatcher mainThreadDispatcher)
                iocProvider.RegisterSingleton<IMvxMainThreadDispatcher>(mainThreadDispatcher);
            MvxMainThreadDispatcher.Instance = dispatcher;
        }

        public virtual IEnumerable<Assembly> GetViewAssemblies() => new[] { GetType().Assembly }.Concat(ExtraViewAssemblies).Distinct();

        public virtual IEnumerable<Assembly> GetViewModelAssemblies() => Array.Empty<Assembly>();

        protected virtual void InitializeViewLookup(IMvxIoCProvider iocProvider)
        {
            var lookup = MvxViewModelViewLookup.Build(GetViewAssemblies(), GetViewModelAssemblies());
            if (iocProvider.TryResolve<IMvxViewsContainer>(out var container))
                container.AddAll(lookup);
        }

        protected virtual void InitializeNavigationService(IMvxIoCProvider iocProvider)
        {
            if (!iocProvider.CanResolve<IMvxNavigationService>())
                iocProvider.LazyConstructAndRegisterSingleton<IMvxNavigationService, MvxNavigationService>();
        }

        // ----- application -----

        protected abstract IMvxApplication CreateApp(IMvxIoCProvider iocProvider);

        protected virtual IMvxApplication InitializeMvxApplication(IMvxIoCProvider iocProvider)
        {
            var app = CreateApp(iocProvider);
            iocProvider.RegisterSingleton<IMvxApplication>(app);
            return app;
        }

        protected virtual void InitializeApp(IMvxPluginManager pluginManager, IMvxApplication app)
        {
            app.LoadPlugins(pluginManager);
            app.Initialize();
        }

        // ----- binding -----

        protected virtual IEnumerable<Assembly> ValueConverterAssemblies
            => GetViewModelAssemblies().Concat(GetViewAssemblies()).Distinct();

        protected virtual void InitializeBindingBuilder(IMvxIoCProvider iocProvider)
        {
            var targets = new MvxTargetBindingFactoryRegistry();
            iocProvider.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(targets);
            var converters = new MvxValueConverterRegistry();
            iocProvider.RegisterSingleton<IMvxValueConverterRegistry>(converters);
            iocProvider.RegisterSingleton<IMvxValueConverterLookup>(converters);
            FillTargetFactories(targets);
            FillValueConverters(converters);
        }

        /// <summary>Platforms register their target bindings here (later registrations win for the same type and name).</summary>
        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
        }

        protected virtual void FillValueConverters(IMvxValueConverterRegistry registry)
        {
            registry.AddOrOverwrite("Visibility", new MvxVisibilityValueConverter());
            registry.AddOrOverwrite("InvertedVisibility", new MvxInvertedVisibilityValueConverter());
            registry.Fill(ValueConverterAssemblies);
        }
    }

    public abstract class MvxSetup<TApplication> : MvxSetup where TApplication : class, IMvxApplication, new()
    {
        protected override IMvxApplication CreateApp(IMvxIoCProvider iocProvider) => iocProvider.IoCConstruct<TApplication>();

        public override IEnumerable<Assembly> GetViewModelAssemblies() => new[] { typeof(TApplication).Assembly };
    }

    /// <summary>Runs a setup's primary and secondary initialization exactly once.</summary>
    public abstract class MvxSetupSingleton
    {
        protected static readonly object LockObject = new object();
        private static MvxSetupSingleton _instance;

        protected MvxSetupSingleton()
        {
            _instance = this;
        }

        public static MvxSetupSingleton CurrentInstance => _instance;

        protected IMvxSetup Setup { get; set; }

        protected virtual void CreateSetup() => Setup = MvxSetup.Instance();

        public virtual void EnsureInitialized()
        {
            lock (LockObject)
            {
                if (Setup == null)
                    CreateSetup();
                if (Setup.State == MvxSetupState.Initialized)
                    return;
                Setup.InitializePrimary();
                Setup.InitializeSecondary();
            }
        }

        /// <summary>Forgets the current singleton (and so its setup state).</summary>
        public static void ClearAllSingletons()
        {
            lock (LockObject)
            {
                _instance = null;
            }
        }
    }
}
