/*
 * Builds the settings overview menu from the current user's roles and sends a tapped row to the
 * matching settings screen. Initialize fetches the roles once and sets the role flags. It then
 * fills MenuItems with either the short anonymous list or the logged-in list, and writes the
 * version label. The list builders read the flags, so the flags must be set first. ViewAppeared
 * publishes the screen title through the messenger, and ItemClickCommand maps each row type to one
 * navigation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Models;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Main.Messages;
using MeltaVo.Core.Code.Settings.SettingsAccount;
using MeltaVo.Core.Code.Settings.SettingsGo;
using MeltaVo.Core.Code.Settings.SettingsNotifications;
using MeltaVo.Core.Code.Settings.SettingsOverview;
using MeltaVo.Core.Code.Settings.SettingsSchedule;
using MeltaVo.Core.Code.Settings.SettingsSecurity;
using MeltaVo.Core.Code.Settings.SettingsTermsAndConditions;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Services;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;
using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;
using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;

namespace MeltaVo.Core.Code.Settings.SettingsOverview
{
    public class SettingsOverviewSubViewModel : BaseViewModel
    {
        #region IOC

        private readonly IUserService _userService;
        private readonly IEnvironmentService _environmentService;
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly IMvxMessenger _messenger;

        #endregion

        #region Private methods

        /// <summary>
        /// This is evaluated on every access, so the title is formatted again each time
        /// ViewAppeared publishes it.
        /// </summary>
        private string _headerTitle => TextService.Format(
            Messages.Messages.settings_home_screentitle,
            TextType.Title
        );

        #endregion

        #region Public methods

        private string _versionNumberText;

        public string VersionNumberText
        {
            get => _versionNumberText;
            private set => SetProperty(ref _versionNumberText, value);
        }

        /// <summary>
        /// Each read of this property creates a new command that wraps the same handler.
        /// </summary>
        public IMvxAsyncCommand<SettingsOverViewMenuItem> ItemClickCommand =>
            new MvxAsyncCommand<SettingsOverViewMenuItem>(ExecuteMenuItemClickCommandAsync);

        /// <summary>
        /// GenerateMenuItems fills these role flags. The first three are only ever set to true,
        /// while isContact is recomputed from the whole role list.
        /// </summary>
        private bool _isAnonymous = false;
        private bool isIplan = false;
        private bool isContact = false;
        private bool isGo = false;

        /// <summary>
        /// The builders fill this through ReplaceWith, so the bound list gets its new contents in
        /// one call instead of item by item.
        /// </summary>
        public MvxObservableCollection<SettingsOverViewMenuItem> MenuItems { get; } = new();

        #endregion

        #region LifeCycle

        public SettingsOverviewSubViewModel(IUserService userService, IEnvironmentService environmentService,
            IDeviceInfoService deviceInfoService, IMvxMessenger messenger)
        {
            _userService = userService;
            _environmentService = environmentService;
            _deviceInfoService = deviceInfoService;
            _messenger = messenger;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;

        public override async Task Initialize()
        {
            await base.Initialize();
            // Menu building waits for the role lookup, so MenuItems stays empty until the user
            // service answers.
            await GenerateMenuItems();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // The title message is sent on every appearance, not only the first, so it is
            // published again whenever the view shows.
            _messenger.Publish(new MainViewModelChangeTitleMessage(this, _headerTitle));
        }

        #endregion

        #region Private methods

        private async Task GenerateMenuItems()
        {
            List<UserRole> userRoles = await _userService.GetCurrentUserRolesAsync();

            // Anonymous overrides every other role: one Anonymous entry selects the anonymous menu
            // even if Iplan or Go is also present. Employee is not flagged here and only counts in
            // the contact check below.
            foreach (UserRole role in userRoles)
            {
                if (role == UserRole.Anonymous)
                {
                    _isAnonymous = true;
                }
                else if (role == UserRole.Iplan)
                {
                    isIplan = true;
                }
                else if (role == UserRole.Go)
                {
                    isGo = true;
                }
            }

            // A user is a contact when none of Employee, Iplan or Go is present. For example, an
            // empty role list gives isContact true and the logged-in menu without Notifications,
            // while roles [Employee] give false.
            isContact = !userRoles.Any(x => x == UserRole.Employee || x == UserRole.Iplan || x == UserRole.Go);

            if (_isAnonymous)
            {
                await GenerateMenuItemsForAnonymousUser();
            }
            else
            {
                await GenerateMenuItemsForLoggedInUser();
            }

            // This runs after either branch, so both menus get the version label.
            await SetVersionNumberText();
        }

        /// <summary>
        /// The order of the adds is the display order. For example, roles [Employee, Iplan] give
        /// six rows: Account, Notifications, Privacy and Security, Language, Schedule settings, and
        /// Terms and Conditions, with Go left out because isGo is false.
        /// </summary>
        private Task GenerateMenuItemsForLoggedInUser()
        {
            List<SettingsOverViewMenuItem> menuItems = new List<SettingsOverViewMenuItem>();

            menuItems.Add(new SettingsOverViewMenuItem() {MenuItemType = SettingsOverViewMenuItemType.Account});

            if (isGo)
            {
                menuItems.Add(new SettingsOverViewMenuItem() {MenuItemType = SettingsOverViewMenuItemType.Go});
            }

            if (!isContact)
            {
                menuItems.Add(
                    new SettingsOverViewMenuItem() {MenuItemType = SettingsOverViewMenuItemType.Notifications});
            }

            menuItems.Add(new SettingsOverViewMenuItem()
                {MenuItemType = SettingsOverViewMenuItemType.PrivacyAndSecurity});
            menuItems.Add(new SettingsOverViewMenuItem() {MenuItemType = SettingsOverViewMenuItemType.Language});

            if (isIplan)
            {
                menuItems.Add(new SettingsOverViewMenuItem()
                    {MenuItemType = SettingsOverViewMenuItemType.ScheduleSettings});
            }

            menuItems.Add(new SettingsOverViewMenuItem()
                {MenuItemType = SettingsOverViewMenuItemType.TermsAndConditions});
            MenuItems.ReplaceWith(menuItems);
            // Nothing here waits, so an already completed task is returned.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Anonymous users get only two rows: Language, and Terms and Conditions.
        /// </summary>
        private Task GenerateMenuItemsForAnonymousUser()
        {
            List<SettingsOverViewMenuItem> menuItems = new List<SettingsOverViewMenuItem>();

            menuItems.Add(new SettingsOverViewMenuItem() {MenuItemType = SettingsOverViewMenuItemType.Language});
            menuItems.Add(new SettingsOverViewMenuItem()
                {MenuItemType = SettingsOverViewMenuItemType.TermsAndConditions});
            MenuItems.ReplaceWith(menuItems);
            return Task.CompletedTask;
        }


        private Task SetVersionNumberText()
        {
            // The localized label and the device app version are joined with a single space.
            VersionNumberText = TextService.Format(Messages.Messages.settingsoverview_app_version_label) + " " +
                                _deviceInfoService.AppVersion;

            return Task.CompletedTask;
        }

        #endregion

        #region Command

        /// <summary>
        /// This value is shared by all instances and is what GetAnalyticsComponentName returns.
        /// </summary>
        public static string AnalyticsComponentName = ScreenAnalytics.SettingsOverview;

        private async Task ExecuteMenuItemClickCommandAsync(SettingsOverViewMenuItem settingsOverViewMenuItem)
        {
            // A null parameter ends the command without any navigation.
            if (settingsOverViewMenuItem is null)
            {
                return;
            }

            // A row type without a case falls through the switch and does nothing.
            switch (settingsOverViewMenuItem.MenuItemType)
            {
                case SettingsOverViewMenuItemType.Account:
                    await NavigationService.Navigate<SettingsAccountViewModel>();
                    break;

                case SettingsOverViewMenuItemType.Go:
                    await NavigationService.Navigate<SettingsGoViewModel>();
                    break;

                case SettingsOverViewMenuItemType.Notifications:
                    await NavigationService.Navigate<SettingsNotificationsViewModel>();
                    break;

                case SettingsOverViewMenuItemType.PrivacyAndSecurity:
                    await NavigationService.Navigate<SettingsSecurityViewModel>();
                    break;

                case SettingsOverViewMenuItemType.Language:
                    await NavigationService.Navigate<SettingsLanguageViewModel>();
                    break;

                case SettingsOverViewMenuItemType.ScheduleSettings:
                    await NavigationService.Navigate<SettingsScheduleViewModel>();
                    break;

                case SettingsOverViewMenuItemType.TermsAndConditions:
                    await NavigationService.Navigate<SettingsTermsAndConditionsViewModel>();
                    break;
            }
        }

        #endregion
    }
}
