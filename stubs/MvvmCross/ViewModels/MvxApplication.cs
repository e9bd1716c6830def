// Stands in for MvvmCross (MvvmCross.ViewModels.MvxApplication / MvxAppStart): the app object the
// setup initializes, type scanning for registrations, and the app start that shows the first screen.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin;

namespace MvvmCross.ViewModels
{
    public interface IMvxApplication
    {
        void LoadPlugins(IMvxPluginManager pluginManager);
        void Initialize();
        Task<object> Startup(object hint);
    }

    public interface IMvxAppStart
    {
        Task StartAsync(object hint = null);
        bool IsStarted { get; }
    }

    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void LoadPlugins(IMvxPluginManager pluginManager)
        {
        }

        public virtual void Initialize()
        {
        }

        public virtual Task<object> Startup(object hint) => Task.FromResult(hint);

        /// <summary>Creatable classes of the app's own assembly (the assembly of the derived class).</summary>
        protected virtual IEnumerable<Type> CreatableTypes() => CreatableTypes(GetType().Assembly);

        protected virtual IEnumerable<Type> CreatableTypes(Assembly assembly) => assembly.CreatableTypes();

        protected void RegisterAppStart(IMvxAppStart appStart)
        {
            if (appStart == null)
                throw new ArgumentNullException(nameof(appStart));
            Mvx.IoCProvider.RegisterSingleton<IMvxAppStart>(appStart);
        }
    }

    public abstract class MvxAppStart : IMvxAppStart
    {
        private int _startHasCommenced;

        protected MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
        {
            Application = application;
            NavigationService = navigationService;
        }

        protected IMvxApplication Application { get; }
        protected IMvxNavigationService NavigationService { get; }

        public virtual bool IsStarted => _startHasCommenced != 0;

        public async Task StartAsync(object hint = null)
        {
            if (Interlocked.CompareExchange(ref _startHasCommenced, 1, 0) == 1)
                return;
            var applicationHint = await ApplicationStartup(hint).ConfigureAwait(true);
            await NavigateToFirstViewModel(applicationHint ?? hint).ConfigureAwait(true);
        }

        protected virtual async Task<object> ApplicationStartup(object hint = null)
            => Application == null ? hint : await Application.Startup(hint).ConfigureAwait(true);

        protected abstract Task NavigateToFirstViewModel(object hint = null);
    }
}
