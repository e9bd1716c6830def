/*
 * Decides which screen to show when the app is opened, returns to the foreground, or is started
 * from a push notification, a URL or a home-screen shortcut. Notification and URL handlers only
 * store a pending navigation command. The next AppOpenedAsync or AppWentToForegroundAsync call
 * takes it, preferring the notification command, and clears it so it runs once. Before a command
 * runs, the unlock screen is shown instead when the user must log on and the current screen is not
 * in the not-secured list, and the command is handed to that screen as its parameter. Shortcut
 * events, subscribed in the constructor, navigate straight away rather than being stored.
 */
using MvvmCross.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Services;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Go.Common.GoService;
using MeltaVo.Core.Code.Home;
using MeltaVo.Core.Code.Go.GoTabBar;
using MeltaVo.Core.Code.Go.GoTabs;
using MeltaVo.Core.Code.Inbox.InboxTabBar;
using MeltaVo.Core.Code.Inbox.InboxTabs;
using MeltaVo.Core.Code.Schedule.ScheduleTabBar;
using MeltaVo.Core.Code.Schedule.ScheduleTabs;
using MeltaVo.Core.Code.Unlock;
using MeltaVo.Core.Code.Vacancies.Common;
using MeltaVo.Core.Code.Vacancies.VacanciesDetail;
using MeltaVo.Core.Model.Messages;
using MeltaVo.Core.Plugins.ScreenTracking;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Messages;
using MeltaVo.Core.Utils;
using Xamarin.Essentials;
using MileFen.Core.Services.ActionMenus;
using MileFen.Core.Services.Dialogs;
using MeltaVo.Core.Code.Common.Services.TokenExpired;
using MvvmCross.Commands;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using MeltaVo.Core.Code.Account.CreateAccount;
using MvvmCross.ViewModels;

namespace MeltaVo.Core.Code.Common.AppOpened
{
    /// <summary>
    /// Lifecycle and deep-link entry points that the platform layers call; the Set methods only
    /// record a destination, and the lifecycle methods act on it.
    /// </summary>
    public interface IAppOpenedNavigatorService
    {
        bool AppIsInForeground { get; }

        Task AppWentToForegroundAsync();

        void AppWentToBackground();

        Task AppOpenedAsync();

        void SetNotificationNavigationType(string notificationType);

        void SetUrlNavigationType(UrlType urlType, string parameter = null, string query = null);
    }

    /// <summary>
    /// Selects which destination SetUrlNavigationType builds; the accompanying parameter is used
    /// only by VacancyDetail (vacancy id) and AccountActivation (activation key).
    /// </summary>
    public enum UrlType
    {
        VacancyDetail,
        DigitalOnboarding,
        Go,
        AccountActivation
    }

    public partial class AppOpenedNavigatorService : IAppOpenedNavigatorService
    {
        /// <summary>
        /// Analytics source labels passed into every command built here, so the tracked screen view
        /// records what triggered the navigation.
        /// </summary>
        private const string _analyticsNavigateFromNotification = "notification";
        private const string _analyticsNavigateFrom3DShortcuts = "3Dshortcuts";
        private const string _analyticsNavigateFromUrl = "url";
        private const string _analyticsNavigateFromAppOpened = "appopened";

        private readonly IUserService _userService;
        private readonly ILanvevexNavigationService _navigationService;
        private readonly IGoRegistrationService _goRegistrationService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IDialogService _dialogService;
        private readonly IActionMenuService _actionMenuService;
        private readonly IScreenTracker _screenTracker;

        /// <summary>
        /// Pending destinations: set by SetNotificationNavigationType and SetUrlNavigationType,
        /// consumed and nulled by AppOpenedAsync or AppWentToForegroundAsync; a second Set call
        /// before that overwrites the first.
        /// </summary>
        private IMvxAsyncCommand _notificationNavigationCommand;
        private IMvxAsyncCommand _urlNavigationCommand;
        /// <summary>
        /// Analytics component names of screens that never get the unlock screen pushed over them;
        /// compared by exact, case-sensitive string equality.
        /// </summary>
        private List<string> _notSecuredPages;
        /// <summary>
        /// True between AppOpenedAsync and the next AppWentToForegroundAsync, which then skips
        /// navigation because AppOpenedAsync has already navigated.
        /// </summary>
        private bool _appJustOpened;

        public AppOpenedNavigatorService(
            IUserService userService,
            ILanvevexNavigationService navigationService,
            IGoRegistrationService goRegistrationService,
            IAnalyticsService analyticsService,
            IDialogService dialogService,
            IActionMenuService actionMenuService,
            IScreenTracker screenTracker)
        {
            _notSecuredPages = new List<string>();

            _userService = userService;
            _navigationService = navigationService;
            _goRegistrationService = goRegistrationService;
            _analyticsService = analyticsService;
            _dialogService = dialogService;
            _actionMenuService = actionMenuService;
            _screenTracker = screenTracker;
            
            _notSecuredPages.Add("unlock");
            _notSecuredPages.Add("forgotlogin");
            _notSecuredPages.Add("forgotloginconfirmation");
            _notSecuredPages.Add("loginwizard");

            // Handles home-screen shortcut taps; a missing event or action passes a null id, which
            // AppOpenedFromShortcutAsync logs and then matches against the shortcut list.
            AppActions.OnAppAction += async (sender, e) =>
            {
                await AppOpenedFromShortcutAsync(e?.AppAction?.Id);
            };
        }

        #region IAppOpenedNavigatorService

        /// <summary>
        /// Set to true on entering the foreground and to false on going to the background.
        /// </summary>
        public bool AppIsInForeground { get; private set; }

        /// <summary>
        /// Takes the notification command if one is pending, otherwise the URL command, and clears
        /// only the one it takes; with neither, it falls back to Home.
        /// </summary>
        async Task IAppOpenedNavigatorService.AppOpenedAsync()
        {
            // Set before any await, so the foreground event that follows launch sees it and does
            // not run a second navigation.
            _appJustOpened = true;

            // Define navigation command
            IMvxAsyncCommand navigationCommand = null;

            if (_notificationNavigationCommand != null)
            {
                navigationCommand = _notificationNavigationCommand;
                _notificationNavigationCommand = null;
            }
            else if (_urlNavigationCommand != null)
            {
                navigationCommand = _urlNavigationCommand;
                _urlNavigationCommand = null;
            }

            if (navigationCommand == null)
            {
                navigationCommand = MeltaVo.Core.Code.Common.Utils.NavigationCommandUtils.CreateNavigationCommand<HomeSubViewModel>("home", _analyticsNavigateFromAppOpened);
            }

            // When unlock is required, the chosen command is not run here; it travels inside the
            // unlock parameter instead.
            if (ShowPincode())
            {
                await _navigationService.Navigate<UnlockViewModel, UnlockViewModelNavigationParameter>(new UnlockViewModelNavigationParameter(navigationCommand, false));
            }
            else
            {
                await navigationCommand.ExecuteAsync();
            }
        }

        async Task IAppOpenedNavigatorService.AppWentToForegroundAsync()
        {
            AppIsInForeground = true;
            // These two updates run on every return to the foreground, including the first one
            // after launch, before the early return below.
            await _goRegistrationService.Sync();
            await _userService.UpdateUserDataAnalyticsAsync();

            // After opening the app with its icon we want to show Home
            // The only exception is while unlocking
            if (_appJustOpened)
            {
                // Cleared so that only the first foreground event after launch is skipped; later
                // resumes navigate normally.
                _appJustOpened = false;
                return;
            }

            // Define navigation command
            IMvxAsyncCommand navigationCommand = null;

            if (_notificationNavigationCommand != null)
            {
                navigationCommand = _notificationNavigationCommand;
                _notificationNavigationCommand = null;
            }
            else if (_urlNavigationCommand != null)
            {
                navigationCommand = _urlNavigationCommand;
                _urlNavigationCommand = null;
            }

            // Unlike AppOpenedAsync, there is no Home fallback here: a resume without a pending
            // command keeps the current screen unless unlock is needed.
            if (ShowPincode())
            {
                // Hide dialog, so user doesn't get muddled about where to go. After unlocking the app they will redirect to the destination
                // Read now or later dialog can keep popping up, so need to make sure everything is hidden
                await _dialogService.HideVisibleDialogs();
                await _actionMenuService?.HideVisibleActionMenus();
                
                if (navigationCommand != null)
                {
                    // With a pending destination, the unlock screen is opened through
                    // CleanNavigate carrying the command; without one, it is opened with a plain
                    // Navigate and no parameter.
                    await _navigationService.CleanNavigate<UnlockViewModel, UnlockViewModelNavigationParameter>(new UnlockViewModelNavigationParameter(navigationCommand, false));
                }
                else
                {
                    await _navigationService.Navigate<UnlockViewModel>();
                }
            }
            else
            {
                // Not locked and nothing pending: nothing happens, and the user stays on the
                // screen they left.
                if (navigationCommand != null)
                {
                    await navigationCommand.ExecuteAsync();
                }
            }
        }

        void IAppOpenedNavigatorService.SetNotificationNavigationType(string notificationType)
        {
            // FreeMessage is passed to ToEnum as the default value; it has no case in the mapping
            // switch, so it ends on the inbox-or-home fallback.
            _notificationNavigationCommand = CreateNavigationCommandFromPushNotificationType(notificationType.ToEnum(NotificationMessageType.FreeMessage)); // Free message should only be the default
        }

        void IAppOpenedNavigatorService.SetUrlNavigationType(UrlType urlType, string parameter, string query)
        {
            // UTM tags are recorded before the switch for every URL type; an enum value with no
            // case leaves any earlier pending URL command in place.
            HandleQueryFromUrl(query);

            switch (urlType)
            {
                case UrlType.VacancyDetail:
                    // The vacancy is passed as JSON of a VacancyItem whose only set field is Id,
                    // with ShouldLoadVacancy true; for parameter "123" that is an item with Id
                    // "123".
                    _urlNavigationCommand = MeltaVo.Core.Code.Common.Utils.NavigationCommandUtils.CreateNavigationCommand<VacanciesDetailNavigationParameter>(typeof(VacanciesDetailViewModel),
                       new VacanciesDetailNavigationParameter { ShouldLoadVacancy = true, NavigationInfo = DependencyUtils.Resolve<IMvxJsonConverter>().SerializeObject(new VacancyItem() { Id = parameter }) },
                       "vacanciesdetail", _analyticsNavigateFromUrl);
                    break;
                case UrlType.DigitalOnboarding:
                    _urlNavigationCommand = MeltaVo.Core.Code.Common.Utils.NavigationCommandUtils.CreateNavigationCommand<bool>(typeof(OnlineOnboardingOverviewViewModel), false, "onlineonboardingoverview", _analyticsNavigateFromUrl);
                    break;
                case UrlType.Go:
                    _urlNavigationCommand = MeltaVo.Core.Code.Common.Utils.NavigationCommandUtils.CreateNavigationCommand<GoTabsNavigationParameter>(typeof(GoTabBarSubViewModel),
                        new GoTabsNavigationParameter { Type = typeof(GoJobOverviewSubViewModel) }, "joboverview", _analyticsNavigateFromUrl);
                    break;
                case UrlType.AccountActivation:
                    // The activation key comes from the URL parameter, and the screen opens in the
                    // confirmation state.
                    _urlNavigationCommand = MeltaVo.Core.Code.Common.Utils.NavigationCommandUtils.CreateNavigationCommand<ActivatedActivatedNavigationParameter>(typeof(ActivatedAccountViewModel),
                        new ActivatedActivatedNavigationParameter { ActivationKey = parameter, AccountActivationState = AccountActivationState.AccountActivationConfirmation }, "abstractbaseviewmodel", _analyticsNavigateFromUrl);
                    break;
            }
        }

        void IAppOpenedNavigatorService.AppWentToBackground()
        {
            // Pending commands are not touched here, so a notification or URL set while in the
            // background is still waiting for the next foreground event.
            AppIsInForeground = false;
            _userService.UpdateLastVerifiedTime();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Runs the shortcut's destination immediately, or routes it through the unlock screen when
        /// the user must log on.
        /// </summary>
        private async Task AppOpenedFromShortcutAsync(string shortcutId)
        {
            if (string.IsNullOrEmpty(shortcutId))
            {
                // Only logged; execution continues, and a null or empty id then goes to the
                // shortcut lookup below.
                LogTrace.TaggedTrace(GetType().Name, "AppOpenedFromShortcutAsync - Empty AppActionEventArgs");
            }

            IMvxAsyncCommand navigationCommand;

            if (shortcutId == "inbox")
            {
                navigationCommand = MeltaVo.Core.Code.Common.Utils.NavigationCommandUtils.CreateNavigationCommand<InboxTabsNavigationParameter>(typeof(InboxTabBarViewModel),
                    new InboxTabsNavigationParameter { Type = typeof(InboxGeneralViewModel) }, "inboxgeneral", _analyticsNavigateFrom3DShortcuts);
            }
            else
            {
                // Destinations for ids other than "inbox" come from the shortcut list the home
                // message service builds, so both sides must use the same identifiers.
                var homeMessageService = DependencyUtils.Resolve<IHomeMessageService>();
                var messages = await homeMessageService?.GetShortcutsAsync(_analyticsNavigateFrom3DShortcuts);
                // First entry whose Identifier equals the id; with no match the command is null
                // and the method does nothing.
                navigationCommand = messages.ShortcutNavigations.FirstOrDefault(x => x.Identifier == shortcutId)?.NavigationCommand;
            }

            if (navigationCommand != null)
            {
                // Checks only NeedsToLogon, not ShowPincode, so the not-secured page list does not
                // apply to shortcuts.
                if (_userService.NeedsToLogon())
                {
                    UnlockViewModelNavigationParameter unlockViewModelNavigationParameter = new UnlockViewModelNavigationParameter
                        (navigationCommand, false);
                    IMvxViewModel currentViewModel = _screenTracker.TryGetCurrentViewModel();
                    UnlockViewModel unlockViewModel = currentViewModel as UnlockViewModel;
                    // If the unlock screen is already showing, its parameter is replaced instead
                    // of pushing a second unlock screen; the new destination replaces the earlier
                    // one.
                    if (unlockViewModel != null)
                    {
                        unlockViewModel.UpdateNavigationParameter(unlockViewModelNavigationParameter);
                    }
                    else
                    {
                        await _navigationService.CleanNavigate<UnlockViewModel, UnlockViewModelNavigationParameter>
                            (unlockViewModelNavigationParameter);
                    }
                }
                else
                {
                    await navigationCommand.ExecuteAsync();
                }
            }
        }

        private bool ShowPincode()
        {
            // Returns bool for showing unlock view, only if:
            // Current user needs to logon AND current screen is a secured page
            var currentScreen = _screenTracker.CurrentViewModelAnalyticsComponentName();
            // Example: when the user must log on and the current screen is "unlock", this returns
            // false, so no second unlock screen is stacked on the first.
            return _userService.NeedsToLogon() && IsSecuredPage(currentScreen);
        }

        private bool IsSecuredPage(string currentScreen)
        {
            // Returns bool if current screen is secured or not, based on a list of not-secured pages
            var isSecuredPage = true;
            // Linear scan over the four names; a null or unknown screen name matches none and
            // counts as secured.
            foreach (var screen in _notSecuredPages)
            {
                if (currentScreen == screen)
                {
                    isSecuredPage = false;
                    break;
                }
            }
            return isSecuredPage;
        }

        /// <summary>
        /// Maps a notification type to a destination; types without a case, FreeMessage among them,
        /// get the fallback below.
        /// </summary>
        private IMvxAsyncCommand CreateNavigationCommandFromPushNotificationType(NotificationMessageType notificationMessageType)
        {
            IMvxAsyncCommand navigationCommand = null;

            switch (notificationMessageType)
            {
                case NotificationMessageType.EmployeeNewRosterReady:
                case NotificationMessageType.EmployeeRosterChanged:
                    navigationCommand = MeltaVo.Core.Code.Common.Utils.NavigationCommandUtils.CreateNavigationCommand<ScheduleTabsNavigationParameter>(typeof(ScheduleTabBarViewModel),
                        new ScheduleTabsNavigationParameter { Type = typeof(ScheduleOverviewViewModel) }, "scheduleoverview", _analyticsNavigateFromNotification);
                    break;

                case NotificationMessageType.StudentJobsAvailable:
                case NotificationMessageType.StudentLastMinuteJob:
                    // Opens the Go tab bar with no tab parameter, unlike the approved/rejected
                    // cases, which select the My Jobs tab.
                    navigationCommand = MeltaVo.Core.Code.Common.Utils.NavigationCommandUtils.CreateNavigationCommand<GoTabBarSubViewModel>("gojob", _analyticsNavigateFromNotification);
                    break;

                case NotificationMessageType.StudentRequestRejected:
                case NotificationMessageType.StudentRequestApproved:
                    navigationCommand = MeltaVo.Core.Code.Common.Utils.NavigationCommandUtils.CreateNavigationCommand<GoTabsNavigationParameter>(typeof(GoTabBarSubViewModel),
                        new GoTabsNavigationParameter { Type = typeof(GoMyJobsSubViewModel) }, "myjobs", _analyticsNavigateFromNotification);
                    break;

                case NotificationMessageType.CallUpNotification:
                    navigationCommand = MeltaVo.Core.Code.Common.Utils.NavigationCommandUtils.CreateNavigationCommand<InboxTabsNavigationParameter>(typeof(InboxTabBarViewModel),
                        new InboxTabsNavigationParameter { Type = typeof(InboxPlanningViewModel) }, "inboxplanning", _analyticsNavigateFromNotification);
                    break;
            }

            if (navigationCommand == null)
            {
                // Resolved from the container rather than taken from the injected field; when it
                // resolves to null, the Home branch is taken.
                var userService = DependencyUtils.Resolve<IUserService>();

                // Users who are signed in and not anonymous go to the general inbox; anonymous
                // users go to Home.
                if (userService != null && !userService.IsLoggedInAnonymous())
                {
                    navigationCommand = MeltaVo.Core.Code.Common.Utils.NavigationCommandUtils.CreateNavigationCommand<InboxTabsNavigationParameter>(typeof(InboxTabBarViewModel),
                        new InboxTabsNavigationParameter { Type = typeof(InboxGeneralViewModel) }, "inboxgeneral", _analyticsNavigateFromNotification);
                }
                else
                {
                    navigationCommand = MeltaVo.Core.Code.Common.Utils.NavigationCommandUtils.CreateNavigationCommand<HomeSubViewModel>("home", _analyticsNavigateFromNotification);
                }
            }

            return navigationCommand;
        }

        private void HandleQueryFromUrl(string query)
        {
            // Without a query, SetUtmTags is not called at all; a query with no utm_ keys still
            // calls it, with an empty dictionary.
            if (String.IsNullOrEmpty(query))
                return;

            var parsedQuery = UrlUtilities.ParseQueryString(query);

            // Keeps only keys that start with "utm_", in any letter case; for parsed pairs
            // (utm_source, mail) and (page, 2), only utm_source is passed on.
            IEnumerable<KeyValuePair<string, string>> utmQueries = parsedQuery.Where(x => x.Key.StartsWith("utm_", StringComparison.OrdinalIgnoreCase));
            var trackingValues = utmQueries.ToDictionary(p => p.Key, p => p.Value);
            _analyticsService.SetUtmTags(trackingValues);
        }

        #endregion
    }
}
