/*
 * Runs a navigation command in a fixed order: check whether the user may open the target view
 * model, send an analytics event, then navigate. Subclasses supply the target type and the
 * analytics action text. The constructor supplies the analytics label. Execute resolves
 * INavigationService and awaits IsUserAllowedAsync for the target type. Only a true result leads
 * to the analytics send and then to Navigate. The generic subclass overrides Navigate to pass a
 * typed parameter and falls back to the parameterless route when that parameter is null.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Views;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Commands.NavigateCommands
{
    public abstract class AbstractNavigateToCommand : IMvxCommand, ICommand, INavigationCommand
    {
        /// <summary>
        /// First segment of every analytics key this command sends, public so other code can refer
        /// to the same component name.
        /// </summary>
        public const string AnalyticsComponentName = "navigatecommand";

        /// <summary>
        /// Sent as the analytics label on every execution, fixed for the life of the command.
        /// </summary>
        private readonly string analyticsNavigateWithWhat;
        private readonly IMvxViewDispatcher mViewDispatcher;

        /// <summary>
        /// With AnalyticsComponentName these join into the key
        /// "navigatecommand.command.navigate.execute"; analyticsOverrideKey prefixes both override
        /// entry names.
        /// </summary>
        private const string analyticsControlType = "command";
        private const string analyticsTechnicalFunctionalityName = "navigate";
        private const string analyticsActionType = "execute";
        private const string analyticsOverrideKey = "componentname";

        public IAnalyticsService analyticsService { get; set; }

        [MvxInject]
        public INavigationService NavigationService { get; set; }

        /// <summary>
        /// Resolves the view dispatcher and analytics service from the container at construction,
        /// so both must be registered before any command is created.
        /// </summary>
        protected AbstractNavigateToCommand(string analyticsNavigateWithWhat)
        {
            mViewDispatcher = DependencyUtils.Resolve<IMvxViewDispatcher>();
            analyticsService = DependencyUtils.Resolve<IAnalyticsService>();

            this.analyticsNavigateWithWhat = analyticsNavigateWithWhat;
        }

        /// <summary>
        /// Called on every Execute and on every read of TargetViewModel; the same type drives the
        /// permission check and the navigation.
        /// </summary>
        protected abstract Type GetViewModelType();
        /// <summary>
        /// Sent as the "componentname.action" override value, naming the destination in analytics.
        /// </summary>
        protected abstract string AnalyticsNavigateToWhat { get; }

        /// <summary>
        /// Default route opens the target view model with no parameter; the generic subclass
        /// overrides this and calls it back when its parameter is null.
        /// </summary>
        protected virtual async Task Navigate()
        {
            var service = DependencyUtils.Resolve<IMvxNavigationService>();
            await service?.Navigate(GetViewModelType());
        }

        #region ICommand
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // Ignores the parameter, and CanExecute() below always returns true, so bound controls
            // stay enabled.
            return CanExecute();
        }

        /// <summary>
        /// The only place CanExecuteChanged is raised; callers must invoke it themselves.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool CanExecute()
        {
            return true;
        }

        public void Execute(object parameter)
        {
            Execute();
        }

        /// <summary>
        /// async void, so callers cannot await it and Execute returns before the permission check
        /// and navigation finish. When permission is false nothing is sent and no navigation
        /// happens.
        /// </summary>
        public async void Execute()
        {
            var hasPermission = await DependencyUtils.Resolve<INavigationService>()?.IsUserAllowedAsync(GetViewModelType());
            if (hasPermission)
            {
                // String.Join with "." yields "navigatecommand.command.navigate.execute" for every
                // command; the destination is told apart only by the override entries below.
                var analyticsKey = string.Join(@".", AnalyticsComponentName, analyticsControlType, analyticsTechnicalFunctionalityName, analyticsActionType);

                // Two override entries, "componentname.action" set to AnalyticsNavigateToWhat and
                // "componentname.label" set to the constructor string.
                analyticsService.Send(analyticsKey, new AnalyticsOverrideDictionary
                                                      {
                                                          { $@"{analyticsOverrideKey}.action", AnalyticsNavigateToWhat },
                                                          { $@"{analyticsOverrideKey}.label", analyticsNavigateWithWhat },
                                                      });
                // Runs after the analytics send, so the event is recorded even if navigation later
                // fails.
                await Navigate();
            }
        }

        /// <summary>
        /// Exposes the same type the command navigates to, computed on each read.
        /// </summary>
        public Type TargetViewModel => GetViewModelType();

        #endregion
    }

    /// <summary>
    /// Variant whose navigation carries a typed parameter produced at execution time.
    /// </summary>
    public abstract class AbstractNavigateToCommand<T> : AbstractNavigateToCommand
    {
        protected AbstractNavigateToCommand(string analyticsNavigateWithWhat) : base(analyticsNavigateWithWhat) { }

        /// <summary>
        /// Called once per navigation, so the parameter can differ between executions.
        /// </summary>
        protected abstract T GetNavigateParameter();

        protected override async Task Navigate()
        {
            var navigationParameter = GetNavigateParameter();

            // Only a reference or nullable T can be null here; a non-nullable value type always
            // takes the parameter route.
            if (navigationParameter == null)
            {
                await base.Navigate();
                return;
            }

            var service = DependencyUtils.Resolve<IMvxNavigationService>();
            await service?.Navigate(GetViewModelType(), navigationParameter);
        }
    }
}
