/*
 * Shows the home tab's item list and keeps it current. Items load through
 * HomeSubViewModelItemsHelper at initialization, on pull-to-refresh, when the view appears, and
 * whenever a subscribed messenger broadcast arrives (health status, user roles, Go registration,
 * Go active status, schedule). The _shouldRefresh flag stops the next ViewAppearing from loading
 * again after another path has just loaded. On every appearance the view model publishes header
 * colors, divider visibility, reset and title messages to the main view model. It then opens at
 * most one modal, in this priority: language selection, What's New, privacy statement, app update.
 * On Android, DontResetHeaderWhileLeavingHome is set before a modal opens so that the following
 * ViewDisappearing skips one header reset.
 */
using System.Drawing;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MileFen.Core.Common.Models;
using MileFen.Core.Resources.ColorSets;
using static MileFen.Core.Resources.OpcoColors;
using MeltaVo.Core.Code.AppUpdateAvailable;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Go.Common;
using MeltaVo.Core.Code.Go.Common.GoService;
using MeltaVo.Core.Code.Health.Common.MvxMessages;
using MeltaVo.Core.Code.Home.Models;
using MeltaVo.Core.Code.LanguageSelection;
using MeltaVo.Core.Code.Main.Messages;
using MeltaVo.Core.Code.Schedule.ScheduleTabBar;
using MeltaVo.Core.Code.WhatsNew;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.MvxPubslishes;
using MeltaVo.Core.Utils;
using MeltaVo.Core.Code.PrivacyStatement;
using MeltaVo.Core.Code.Account.Services;
using IAccountService = MeltaVo.Core.Code.Account.Services.IAccountService;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;

namespace MeltaVo.Core.Code.Home
{
    public class HomeSubViewModel : BaseViewModel
    {
        public static string AnalyticsComponentName => ScreenAnalytics.Home;

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        /// <summary>
        /// Both default header colors come from OpcoOverrideColor, which takes three candidate
        /// values and is cast to a Color. Because the fields are static readonly, the choice is
        /// made once per type, not once per instance.
        /// </summary>
        private static readonly Color _defaultHeaderBackgroundColor = (Color)new OpcoOverrideColor(SolneriaColors.BrandTertiary, Color.Transparent, PrinoraColors.Grey10);

        private static readonly Color _defaultHeaderTextAndButtonTintColor = (Color)new OpcoOverrideColor(SolneriaColors.BrandSecondary, RalrenorColors.UIGrey60, PrinoraColors.Grey80);

        /// <summary>
        /// The title is formatted again on each read, so it always uses TextService's current
        /// output.
        /// </summary>
        private string _headerTitle => TextService.Format(Core.Messages.Messages.main_tabitem_home_action, Code.Common.Services.Text.TextType.Title);

        /// <summary>
        /// The list holds items of mixed types. CloseHomeMessage looks only at the HomeMessage
        /// entries.
        /// </summary>
        public MvxObservableCollection<object> Items { get; } = new MvxObservableCollection<object>();

        public IMvxAsyncCommand RefreshAsyncCommand => new MvxAsyncCommand(ExecuteRefreshListAsync);

        /// <summary>
        /// One-shot flag: the next ViewDisappearing reads it, clears it and skips publishing the
        /// header reset.
        /// </summary>
        public bool DontResetHeaderWhileLeavingHome { get; private set; } = false;

        /// <summary>
        /// Starts true so that any appearance not preceded by a load reloads the list. Initialize,
        /// GetNewItems and the message handlers clear it.
        /// </summary>
        private bool _shouldRefresh = true;

        #region Constructor

        public HomeSubViewModel(
            IMvxMessenger messenger,
            IUserService userService,
            IUserSettingService userSettingService,
            IVersionService versionService,
            IAccountService accountService,
            IGoRegistrationService goRegistrationService,

            IDeviceInfoService deviceInfoService)
        {
            _messenger = messenger;
            _userService = userService;
            _userSettingService = userSettingService;
            _versionService = versionService;
            _accountService = accountService;

            _goRegistrationService = goRegistrationService;

#pragma warning disable CS0612 // Type or member is obsolete
            // The helper receives CloseHomeMessage as a callback, so it can remove a message from
            // this view model's Items.
            _itemsHelper = new HomeSubViewModelItemsHelper(CloseHomeMessage);
#pragma warning restore CS0612 // Type or member is obsolete

            _deviceInfoService = deviceInfoService;

            // Starts true so the refresh indicator shows until Initialize's first load finishes.
            IsRefreshing = true;
        }



        public override async Task Initialize()
        {
            await base.Initialize();

            // Cleared before the first load so the ViewAppearing that follows does not load the
            // same items again.
            _shouldRefresh = false;

            try
            {
                Items.ReplaceWith(await _itemsHelper.GetItemsAsync());
            }
            finally
            {
                // The finally block hides the indicator even if GetItemsAsync throws. The
                // exception still propagates to the caller.
                IsRefreshing = false;
            }
        }

        #endregion

        #region Mvvm Live-cycle

        public override void ViewCreated()
        {
            base.ViewCreated();
            // Subscriptions live from view creation until ViewDestroy. The null checks in
            // StartListeningToMvxMessages keep a repeated call from subscribing twice.
            StartListeningToMvxMessages();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            StopListeningToMvxMessages();
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();

            // When a modal was just opened on Android, this consumes the flag and suppresses
            // exactly one reset message.
            if (DontResetHeaderWhileLeavingHome)
            {
                DontResetHeaderWhileLeavingHome = false;
                return;
            }

            _messenger.Publish(new MainViewModelChangeResetHeaderMessage(this));
        }

        private void StartListeningToMvxMessages()
        {
            if (_healthStatusChangedToken is null)
            {
                // The token is kept in a field because MvvmCross's default Subscribe holds the
                // handler only weakly. Dropping the token would let the subscription lapse.
                _healthStatusChangedToken = _messenger.Subscribe<HealthCallingSickStatusUpdateMessage>(OnHealthStatusChanged);
            }

            if (_userRolesChangedToken is null)
            {
                _userRolesChangedToken = _messenger.Subscribe<MvxUserRolesUpdatedMessage>(OnUserRolesChanged);
            }

            if (_goRegistrationStatusChangedToken is null)
            {
                _goRegistrationStatusChangedToken = _messenger.Subscribe<MvxGoRegistrationStatusChangedMessage>(OnGoRegistrationStatusChanged);
            }

            if (_goActiveStatusChangedToken is null)
            {
                _goActiveStatusChangedToken = _messenger.Subscribe<GoActiveStatusChangedMessage>(OnGoActiveStatusChanged);
            }

            if (_scheduleChangedToken is null) _scheduleChangedToken = _messenger.Subscribe<ScheduleUpdateCardMessage>(OnScheduleChanged);
        }

        private void StopListeningToMvxMessages()
        {
            // Each subscription is unsubscribed, disposed and then nulled. Nulling lets
            // StartListeningToMvxMessages subscribe afresh after the view is recreated.
            if (_healthStatusChangedToken != null)
            {
                _messenger.Unsubscribe<HealthCallingSickStatusUpdateMessage>(_healthStatusChangedToken);
                _healthStatusChangedToken?.Dispose();
                _healthStatusChangedToken = null;
            }

            if (_userRolesChangedToken != null)
            {
                _messenger.Unsubscribe<MvxUserRolesUpdatedMessage>(_userRolesChangedToken);
                _userRolesChangedToken?.Dispose();
                _userRolesChangedToken = null;
            }

            if (_goRegistrationStatusChangedToken != null)
            {
                _messenger.Unsubscribe<MvxGoRegistrationStatusChangedMessage>(_goRegistrationStatusChangedToken);
                _goRegistrationStatusChangedToken?.Dispose();
                _goRegistrationStatusChangedToken = null;
            }

            if (_goActiveStatusChangedToken != null)
            {
                _messenger.Unsubscribe<GoActiveStatusChangedMessage>(_goActiveStatusChangedToken);
                _goActiveStatusChangedToken?.Dispose();
                _goActiveStatusChangedToken = null;
            }

            if (_scheduleChangedToken != null)
            {
                _messenger.Unsubscribe<ScheduleUpdateCardMessage>(_scheduleChangedToken);
                _scheduleChangedToken?.Dispose();
                _scheduleChangedToken = null;
            }
        }

        /// <summary>
        /// This override is async void, so callers cannot await it or observe its exceptions. The
        /// header messages go out first; at most one modal is opened after them.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            _messenger.Publish(new MainViewModelChangeResetHeaderMessage(this));
            _messenger.Publish(new MainViewModelChangeHeaderColorsMessage(this)
            {
                HeaderBackgroundColor = _defaultHeaderBackgroundColor,
                HeaderTextAndButtonTintColor = _defaultHeaderTextAndButtonTintColor
            });

            _messenger.Publish(new MainViewModelChangeDividerVisibilityMessage(this, (bool)new OpcoOverrideBool(false, true, false)));

            _messenger.Publish(new MainViewModelChangeTitleMessage(this, _headerTitle));

            // Language selection applies only to users who are not fully registered and are on
            // home for the first time. The return prevents any other modal on that appearance.
            if (!_userService.HasFullyRegisteredUser())
            {
                bool firstTimeOnHome = await _userSettingService.GetFirstTimeOnHome();
                if (firstTimeOnHome)
                {
                    DontResetHeaderWhileLeavingHome = _deviceInfoService.RuntimePlatform == Code.Common.Services.DeviceInfo.RuntimePlatform.Android;
                    await NavigationService.Navigate<LanguageSelectionModalViewModel>();
                    return;
                }
            }

            // _isFirstLaunchForCurrentVersion is static. Once What's New has been shown, later
            // instances and appearances skip the service call for the rest of the process.
            if (_isFirstLaunchForCurrentVersion && await DependencyUtils.Resolve<IWhatsNewService>()?.IsFirstLaunchForCurrentVersion())
            {
                _isFirstLaunchForCurrentVersion = false;
                DontResetHeaderWhileLeavingHome = _deviceInfoService.RuntimePlatform == Code.Common.Services.DeviceInfo.RuntimePlatform.Android;
                await NavigationService.Navigate<WhatsNewViewModel>();
            }
            else
            {
                // The app update check runs only when no privacy statement modal was opened, so
                // the two modals never stack on one appearance.
                bool privacyStatementChanged = await CheckForPrivacyStatementChanged();
                if (!privacyStatementChanged)
                {
                    await CheckForAppUpdate();
                }
            }
        }

        private async Task<bool> CheckForPrivacyStatementChanged()
        {
            bool privacyStatementChanged = await _accountService.PrivacyStatementChangedAsync();
            if (privacyStatementChanged)
            {
                DontResetHeaderWhileLeavingHome = _deviceInfoService.RuntimePlatform == Code.Common.Services.DeviceInfo.RuntimePlatform.Android;
                await NavigationService.Navigate<PrivacyStatementModalViewModel>();
            }

            return privacyStatementChanged;
        }

        private async Task CheckForAppUpdate()
        {
            bool hasAppUpdate = await _versionService.NewVersionAvailableAsync();
            if (hasAppUpdate)
            {
                DontResetHeaderWhileLeavingHome = _deviceInfoService.RuntimePlatform == Code.Common.Services.DeviceInfo.RuntimePlatform.Android;
                await NavigationService.Navigate<AppUpdateAvailableModalViewModel, AppUpdateAvailableNavigationParameter>(new AppUpdateAvailableNavigationParameter { ForceUpdate = false });
            }
        }

        #endregion

        #region Implementataion

        /// <summary>
        /// Finds the first HomeMessage whose LegacyMessageIdentifier matches, removes it from Items
        /// and returns it. Example: with items [card, message "A", message "B"] and identifier "B",
        /// message "B" is removed and returned. An unknown identifier removes nothing and returns
        /// null. The work is synchronous and is wrapped in a completed task.
        /// </summary>
        private Task<HomeMessage> CloseHomeMessage(string legacyMessageIdentifier)
        {
            HomeMessage closedMessage = null;
            foreach (object item in Items)
            {
                if (item is HomeMessage message && message.LegacyMessageIdentifier == legacyMessageIdentifier)
                {
                    closedMessage = message;
                    break;
                }
            }

            if (closedMessage != null)
            {
                Items.Remove(closedMessage);
            }

            return Task.FromResult(closedMessage);
        }

        #endregion

        #region User refresh order items
        /// <summary>
        /// Pull-to-refresh path. Unlike GetNewItems, it leaves _shouldRefresh untouched, so the
        /// next appearance still reloads.
        /// </summary>
        private async Task ExecuteRefreshListAsync()
        {
            try
            {
                IsRefreshing = true;
                Items.ReplaceWith(await _itemsHelper.GetItemsAsync());
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        #endregion

        /// <summary>
        /// Trace of _shouldRefresh: on first display, Initialize leaves it false, so the list is
        /// not reloaded and it is then set to true. Returning to the tab later finds true and
        /// reloads. If a broadcast reloaded the list while the tab was away, it is false again and
        /// this reload is skipped.
        /// </summary>
        public override async void ViewAppearing()
        {
            base.ViewAppearing();

            _messenger.Publish(new MainViewModelChangeHeaderColorsMessage(this)
            {
                HeaderBackgroundColor = _defaultHeaderBackgroundColor,
                HeaderTextAndButtonTintColor = _defaultHeaderTextAndButtonTintColor
            });
            _messenger.Publish(new MainViewModelChangeDividerVisibilityMessage(this, (bool)new OpcoOverrideBool(false, true, false)));

            if (_shouldRefresh)
            {
                await GetNewItems();
            }

            // Re-armed so the next appearance reloads unless a load clears the flag first.
            _shouldRefresh = true;
        }

        private async void OnHealthStatusChanged(HealthCallingSickStatusUpdateMessage updateMessage)
        {
            await GetNewItems();
            // Clearing the flag again after the await covers a ViewAppearing that ran mid-load and
            // set it back to true. The next appearance then does not repeat the load this message
            // just triggered.
            _shouldRefresh = false;
        }

        private async void OnUserRolesChanged(MvxUserRolesUpdatedMessage obj)
        {
            await GetNewItems();
            _shouldRefresh = false;
        }

        private async void OnGoRegistrationStatusChanged(MvxGoRegistrationStatusChangedMessage obj)
        {
            await GetNewItems();
            _shouldRefresh = false;
        }

        private async void OnGoActiveStatusChanged(GoActiveStatusChangedMessage obj)
        {
            await GetNewItems();
            _shouldRefresh = false;
        }

        private async void OnScheduleChanged(ScheduleUpdateCardMessage obj)
        {
            await GetNewItems();
            _shouldRefresh = false;
        }

        private async Task GetNewItems()
        {
            try
            {
                // Cleared before loading so an appearance that starts during this load does not
                // begin a second one.
                _shouldRefresh = false;
                IsRefreshing = true;
                Items.ReplaceWith(await _itemsHelper.GetItemsAsync());
            }
            finally
            {
                IsRefreshing = false;
            }
        }


        private readonly IMvxMessenger _messenger;
        private readonly IUserService _userService;
        private readonly IUserSettingService _userSettingService;
        private readonly IVersionService _versionService;
        private readonly IAccountService _accountService;
        private readonly IGoRegistrationService _goRegistrationService;
        private readonly IDeviceInfoService _deviceInfoService;

        private readonly HomeSubViewModelItemsHelper _itemsHelper;

        private MvxSubscriptionToken _healthStatusChangedToken;
        private MvxSubscriptionToken _userRolesChangedToken;
        private MvxSubscriptionToken _goRegistrationStatusChangedToken;
        private MvxSubscriptionToken _goActiveStatusChangedToken;
        private MvxSubscriptionToken _scheduleChangedToken;

        private bool _isRefreshing;
        /// <summary>
        /// Shared by all instances and reset only when What's New is shown.
        /// </summary>
        private static bool _isFirstLaunchForCurrentVersion = true;

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value does not
        /// change.
        /// </summary>
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        /// <summary>
        /// Page background chosen from three candidate colors through OpcoOverrideColor.
        /// </summary>
        public override Color PageBackgroundColor => (Color)new OpcoOverrideColor(ColorSets.Background, Color.Transparent, ColorSets.Background);
    }
}
