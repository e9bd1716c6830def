/*
 * Builds the settings menu for the current user. Initialize reads the user's roles into flags.
 * GenerateSettingsItems then fills SettingsItems with a role-dependent list and raises
 * ResourcesLoaded. Most rows navigate directly through commands from NavigationCommandFactory. The
 * Go row instead runs GetGoDataCommand, which fetches the Go profile, swaps that row for one whose
 * command carries the profile, and executes it at once. The role flags are only ever set to true.
 */
using System.Collections.Generic;
using System.Linq;
using MvvmCross;
using MvvmCross.IoC;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Factories;
using MeltaVo.Core.Model.AppSettings;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Core.Services;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MeltaVo.Core.Services.Rest.Responses.Go;
using MeltaVo.Core.ViewModels.Go;
using IGoRegistrationService = MeltaVo.Core.Code.Go.Common.GoService.IGoRegistrationService;
using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;

namespace MeltaVo.Core.SubViewModels.Settings
{
    [AllowedUserRole(UserRole.All)]
    public class SettingsSubViewModel : BaseSubViewModel
    {
        public const string AnalyticsComponentName = "settings";

        [MvxInject]
        public ISecuredNavigator SecuredNavigator { get; set; }
        [MvxInject]
        public INavigationCommandFactory NavigationCommandFactory { get; set; }
        [MvxInject]
        public IEnvironmentService Environment { get; set; }

        [MvxInject]
        public IGoRegistrationService GoRegistrationService { get; set; }

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        /// <summary>
        /// Each read of this property creates a new command instance.
        /// </summary>
        public IMvxAsyncCommand GetGoDataCommand => new MvxAsyncCommand(ExecuteGetGoDataCommand);

        /// <summary>
        /// Role flags filled by Initialize and read while the item list is built. They must be set
        /// before GenerateSettingsItems runs.
        /// </summary>
        bool isAnonymous = false;
        bool isIplan = false;
        bool isContact = false;
        bool isEmployee = false;
        bool isGo = false;
        bool isAdministrative = false;

        public override async Task Initialize()
        {
            await base.Initialize();
            // Roles other than the five checked below set no flag.
            List<UserRole> userRoles = await UserService.GetCurrentUserRolesAsync();
            foreach (UserRole role in userRoles)
            {
                if (role == UserRole.Anonymous)
                {
                    isAnonymous = true;
                }
                else if (role == UserRole.Iplan)
                {
                    isIplan = true;
                }
                else if (role == UserRole.Employee)
                {
                    isEmployee = true;
                }
                else if (role == UserRole.Go)
                {
                    isGo = true;
                }
                else if (role == UserRole.Administrative)
                {
                    isAdministrative = true;
                }
            }

            // A user counts as a contact when none of Employee, Iplan or Go is among the roles. An
            // empty role list therefore also makes isContact true.
            isContact = !userRoles.Any(x =>
            {
                switch (x)
                {
                    case UserRole.Employee:
                    case UserRole.Iplan:
                    case UserRole.Go:
                        return true;
                }
                return false;
            });

            // Runs only after every flag has been set from the roles.
            GenerateSettingsItems();
        }

        public event System.EventHandler ResourcesLoaded;

        private List<AllAppSettingItem> mSettingsItems = new List<AllAppSettingItem>();
        public List<AllAppSettingItem> SettingsItems
        {
            get => mSettingsItems;
            private set
            {
                mSettingsItems = value;
                RaisePropertyChanged(() => SettingsItems);
            }
        }

        void GenerateSettingsItems()
        {
            // Anonymous takes precedence: if Anonymous is among the roles, the short list is built
            // even when other role flags are set.
            if (isAnonymous)
            {
                GenerateSettingsItemsForAnonymousUser();
            }
            else
            {
                GenerateSettingsItemsForLoggedInUser();
            }

            // Raised after SettingsItems has been replaced, so subscribers see the finished list.
            OnResourcesLoaded();
        }

        private void OnResourcesLoaded()
        {
            ResourcesLoaded?.Invoke(this, System.EventArgs.Empty);
        }

        void GenerateSettingsItemsForLoggedInUser()
        {
            // A new list is assigned first so the property setter raises PropertyChanged. The
            // later Add calls raise no notification of their own.
            SettingsItems = new List<AllAppSettingItem>();
            SettingsItems.Add(new AllAppSettingItem(
                Text.Get("settings.main.account"), true,
                false,
                NavigationCommandFactory.Create(AppScreen.AccountSettings, AnalyticsComponentName),
                leftIconName: "ic_user"
            ));

            // The Go row starts with GetGoDataCommand rather than a navigation command, so the Go
            // profile is fetched only when the row is tapped.
            if (isGo)
            {
                SettingsItems.Add(new AllAppSettingItem(
                Text.Get("go.settings.header.title"), true,
                false,
                GetGoDataCommand,
                leftIconName: "ic_go"
            ));
            }

            // Notification settings are hidden from contacts.
            if (!isContact)
            {
                SettingsItems.Add(new AllAppSettingItem(
                    Text.Get("navigation.general.notificationsettings.message"),
                    true,
                    false,
                    NavigationCommandFactory.Create(AppScreen.NotificationSettings, AnalyticsComponentName),
                    leftIconName: "ic_alert_new"
                ));
            }

            SettingsItems.Add(new AllAppSettingItem(
                Text.Get("settings.main.security"), true,
                false,
                NavigationCommandFactory.Create(AppScreen.SecuritySettings, AnalyticsComponentName),
                leftIconName: "ic_eye"
            ));

            SettingsItems.Add(new AllAppSettingItem(
                Text.Get("settings.main.language"), true,
                false,
                NavigationCommandFactory.Create(AppScreen.LanguageSettings, AnalyticsComponentName),
                leftIconName: "ic_flag"
            ));

            if (isIplan)
            {
                SettingsItems.Add(new AllAppSettingItem(
                    Text.Get("navigation.general.schedule.settings.message"), true,
                    false,
                    NavigationCommandFactory.Create(AppScreen.ScheduleSettings, AnalyticsComponentName),
                    leftIconName: "ic_schedule"
                ));
            }

            // Network settings need the environment switch plus both the Employee and
            // Administrative roles. For example, an employee without the Administrative role does
            // not see this row.
            if (Environment.NetworkEnabled && isEmployee && isAdministrative)
            {
                SettingsItems.Add(new AllAppSettingItem(
                    Text.Get("navigation.network.network.message"), true,
                    false,
                    NavigationCommandFactory.Create(AppScreen.NetworkSettings, AnalyticsComponentName),
                    leftIconName: "ic_network"
                ));
            }

            SettingsItems.Add(new AllAppSettingItem(
                Text.Get("navigation.general.disclaimer.message"),
                true,
                false,
                NavigationCommandFactory.Create(AppScreen.Terms, AnalyticsComponentName),
                leftIconName: "ic_info_new"
            ));
        }

        /// <summary>
        /// Shows the overlay loader and asks GoRegistrationService for the Go profile. The loader
        /// is hidden in both the success and the failure callback. On a non-null profile it builds
        /// a Go row whose navigation command carries the profile, puts it in place of the row with
        /// the same title, and executes that command.
        /// </summary>
        private async Task ExecuteGetGoDataCommand()
        {
            LoadingManager.ShowOverlayLoader();
            await GoRegistrationService.GetGoSettingsDataAsync
            ((GoProfileResponse goProfileResponse) =>
                {
                    LoadingManager.HideOverlayLoader();
                    if (goProfileResponse != null)
                    {
                        AllAppSettingItem goItem = new AllAppSettingItem(Text.Get("go.settings.header.title"), true,
                            false,
                            NavigationCommandFactory.Create(AppScreen.GoSettings, AnalyticsComponentName, new GoSettingsNavigationDataInfo() { NavigationInfo = goProfileResponse }),
                            leftIconName: "ic_go");
                    
                        // Rows are matched by their localized title text, so the match needs the
                        // same string that was used when the list was built. The swap happens
                        // inside the existing list, so no PropertyChanged for SettingsItems is
                        // raised.
                        for(int i = 0; i < SettingsItems.Count; i++)
                        {
                            if (SettingsItems[i].TitleText.Equals(Text.Get("go.settings.header.title"))) 
                            {
                                SettingsItems[i] = goItem;
                                SettingsItems[i].NavigateCommand.Execute();
                            }
                        }
                    }

                    // A null profile hides the loader and does nothing else.
                    return Task.CompletedTask;
                },
                async (status) =>
                {
                    LoadingManager.HideOverlayLoader();
                    // Failures go to the base class's error handling along with the returned
                    // status.
                    await HandleErrorServiceResponse(status);
                });
        }

        /// <summary>
        /// Anonymous users get only the language and terms rows.
        /// </summary>
        void GenerateSettingsItemsForAnonymousUser()
        {
            SettingsItems = new List<AllAppSettingItem>();
            SettingsItems.Add(new AllAppSettingItem(
                Text.Get("settings.main.language"), true,
                false,
                NavigationCommandFactory.Create(AppScreen.LanguageSettings, AnalyticsComponentName),
                leftIconName: "ic_flag"
            ));

            SettingsItems.Add(new AllAppSettingItem(
                Text.Get("navigation.general.disclaimer.message"),
                true,
                false,
                NavigationCommandFactory.Create(AppScreen.Terms, AnalyticsComponentName),
                leftIconName: "ic_info_new"
            ));
        }

        public string VersionNumberText
        {
            get
            {
                // The label text and the app version are joined by a single space.
                return Text.Get("settings.main.app.version") + " " + DeviceInfoService.AppVersion;
            }
        }
    }
}
