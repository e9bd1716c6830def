/*
 * Builds MvvmCross async commands that send an optional analytics event and then navigate. Every
 * public overload funnels into the private CreateNavigationCommand, which resolves the analytics
 * and navigation services into static fields when the command is built, so both must be registered
 * by then. The two overloads that take the to-what and with-what strings send the fixed navigate
 * event with those strings as its two parameters.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Common.Utils
{
  public static class NavigationCommandUtils
  {
    #region Fields

    private static ICustomNavigationService _navigationService;
    private static IAnalyticsService _analyticsService;

    #endregion

    #region Public Methods

    /// <summary>
    /// navigationParameters is sent only with the analytics event; Navigate itself is called
    /// without parameters.
    /// </summary>
    public static MvxAsyncCommand CreateNavigationCommand<TViewModel>(
      string eventName = null,
      Dictionary<string, object> navigationParameters = null)
      where TViewModel : IMvxViewModel => CreateNavigationCommand(
        eventName,
        navigationParameters,
        async () => { await _navigationService.Navigate<TViewModel>(); });

    /// <summary>
    /// Navigates to a view model given as a Type, with a parameter; here too navigationParameters
    /// goes only to analytics.
    /// </summary>
    public static MvxAsyncCommand CreateNavigationCommand<TParameter>(
      Type viewModelType,
      TParameter parameter,
      string eventName = null,
      Dictionary<string, object> navigationParameters = null)
      => CreateNavigationCommand(
        eventName,
        navigationParameters,
        async () => { await _navigationService.Navigate(viewModelType, parameter); });

    /// <summary>
    /// Form used by AppOpenedNavigatorService: like the navigate commands, it reports the target
    /// and how it was reached (link, notification, shortcut) under the navigate-command event.
    /// </summary>
    public static MvxAsyncCommand CreateNavigationCommand<TViewModel>(string analyticsNavigateToWhat, string analyticsNavigateWithWhat)
      where TViewModel : IMvxViewModel
      => CreateNavigationCommand<TViewModel>(NavigateCommandEventName, CreateNavigateParameters(analyticsNavigateToWhat, analyticsNavigateWithWhat));

    public static MvxAsyncCommand CreateNavigationCommand<TParameter>(Type viewModelType, TParameter parameter, string analyticsNavigateToWhat, string analyticsNavigateWithWhat)
      => CreateNavigationCommand(viewModelType, parameter, NavigateCommandEventName, CreateNavigateParameters(analyticsNavigateToWhat, analyticsNavigateWithWhat));

    #endregion

    #region Private Methods

    private const string NavigateCommandEventName = "navigatecommand.command.navigate.execute";

    /// <summary>
    /// Maps the target to the action key and the way it was reached to the label key, so ("Inbox",
    /// "shortcut") becomes action Inbox and label shortcut.
    /// </summary>
    private static Dictionary<string, object> CreateNavigateParameters(string analyticsNavigateToWhat, string analyticsNavigateWithWhat)
      => new Dictionary<string, object>
      {
        { "componentname.action", analyticsNavigateToWhat },
        { "componentname.label", analyticsNavigateWithWhat }
      };

    private static void ResolveServicesIfNecessary()
    {
      _analyticsService ??= DependencyUtils.Resolve<IAnalyticsService>();
      _navigationService ??= DependencyUtils.Resolve<ICustomNavigationService>();
    }

    private static MvxAsyncCommand CreateNavigationCommand(
      string eventName,
      Dictionary<string, object> navigationParameters,
      Func<Task> navigateFunc)
    {
      // Because resolving happens at build time rather than on execute, the command's local
      // functions can use the static services directly.
      ResolveServicesIfNecessary();
      return new MvxAsyncCommand(NavigateAsync);

      async Task NavigateAsync()
      {
        // Analytics are sent before navigation starts, so the event is recorded even if navigating
        // fails.
        SendAnalytics();
        await navigateFunc();
      }

      void SendAnalytics()
      {
        // A null or empty event name skips analytics but still navigates.
        if (string.IsNullOrEmpty(eventName))
        {
          return;
        }

        _analyticsService.SendEvent(eventName, navigationParameters);
      }
    }

    #endregion
  }
}
