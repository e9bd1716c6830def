/*
 * Builds the menu's list of navigation categories and keeps it current. Which categories and
 * entries appear depends on the user's roles, environment switches and Go registration status. The
 * lifecycle runs in this order: Prepare fills the profile header and attaches listeners,
 * Initialize fetches roles and builds the list, and ViewCreated rebuilds only after an earlier
 * destroy. Every rebuild goes through ReloadNavigation, which clears initialNavigationLoaded,
 * builds through LoadNavigation, assigns NavigationCategories and notifies the parent menu view
 * model. Language changes and messenger messages about roles or Go status trigger that same path,
 * while profile-picture events only refresh the photo; ViewDestroy and Dispose detach all of these
 * listeners.
 */
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MeltaVo.Core.Factories;
using MeltaVo.Core.Model;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Plugins.Security;
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.MvxPubslishes;
using MeltaVo.Core.SubViewModels.GoJob.GoSettingsPopups;
using MeltaVo.Core.SubViewModels.Navigation.Model;
using MeltaVo.Core.ViewModels.Pincode;
using MeltaVo.Core.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IGoRegistrationService = MeltaVo.Core.Code.Go.Common.GoService.IGoRegistrationService;
using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;
using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;

namespace MeltaVo.Core.SubViewModels.Navigation
{
    /// <summary>
    /// State shared between lifecycle callbacks, event handlers and the build methods lives in
    /// initialNavigationLoaded, _userRoles, _isListeningToUpdates and the three messenger tokens.
    /// </summary>
    [AllowedUserRole(UserRole.All)]
    public class NavigationSubViewModel : BaseSubViewModel, IDisposable
    {
        #region Fields

        private const string GADeleteAction = "Delete";

        private const string GALogoutAction = "Logout";

        /// <summary>
        /// Bundle key under which SaveStateToBundle stores initialNavigationLoaded as text and
        /// ReloadFromBundle reads it back.
        /// </summary>
        private const string KeyNavLoaded = "__NavLoaded";

        private const string KeyNavGoAdded = "__NavGoAdded";

        /// <summary>
        /// Replaced as a whole list on each build rather than edited in place; null until the first
        /// build completes.
        /// </summary>
        private List<NavigationCategoryItem> mNavigationCategoryItems;

        private PersonalisationDetails mPersonDetails;

        /// <summary>
        /// While true, LoadNavigation returns without building. Cleared before every reload and on
        /// logout, and restored from a saved bundle.
        /// </summary>
        private bool initialNavigationLoaded = false;

        private MvxCommand<NavigationCategoryItem> mCategoryClickCommand;

        /// <summary>
        /// Written once in Prepare; CreateProfileCategory reads it to choose between the registered
        /// and the anonymous profile entries.
        /// </summary>
        private bool mHasRegisteredUser;

        private AnonymousHeaderInfo mAnonHeaderInfo;

        private IMvxAsyncCommand mLogoutClickCommand;

        private IMvxAsyncCommand mGoApplyClickedCommand;

        private IMvxAsyncCommand mNetworkClickCommand;

        /// <summary>
        /// A non-null token means that subscription is active, which is how
        /// SubscribeForGoRoleNavigationUpdates avoids subscribing twice; the fields also keep the
        /// tokens referenced while the subscription is wanted.
        /// </summary>
        private MvxSubscriptionToken _roleMessageSubscription;

        private MvxSubscriptionToken _goRegistrationStatusChangedToken;

        private MvxSubscriptionToken _goStatusChangedToken;

        #endregion

        #region Constructor

        public NavigationSubViewModel()
        {
        }

        #endregion

        /// <summary>
        /// Passed as the analytics source to every command made by NavigationCommandFactory, and
        /// returned by GetAnalyticsComponentName.
        /// </summary>
        public const string AnalyticsComponentName = "navigation";

        /// <summary>
        /// True from Prepare until ViewDestroy or Dispose; ViewCreated rebuilds the menu and the
        /// photo only when it finds this false.
        /// </summary>
        private bool _isListeningToUpdates;
        /// <summary>
        /// Fetched in Initialize and again on a roles-updated message; the build methods call
        /// Contains on it, so it must be fetched before any build.
        /// </summary>
        private List<UserRole> _userRoles;

        public override string GetAnalyticsComponentName()
        {
            return AnalyticsComponentName;
        }

        /// <summary>
        /// Filled by MvvmCross property injection after construction, so these services are used
        /// from the lifecycle methods and not from the constructor.
        /// </summary>
        [MvxInject]
        public ISecuredNavigator SecuredNavigator { get; set; }
        [MvxInject]
        public INavigationCommandFactory NavigationCommandFactory { get; set; }
        [MvxInject]
        public INetworkContactService NetworkContactService { get; set; }

        [MvxInject]
        public IGoRegistrationService GoRegistrationService { get; set; }

        /// <summary>
        /// Optional; when set, NotifyParentForNavigationChange calls its RaiseSubviewChanged after
        /// every rebuild.
        /// </summary>
        public ViewModels.MenuBaseViewModel ParentViewModel { get; set; }

        /// <summary>
        /// The registered flag is written to the field directly, so no change notification is sent
        /// here. Setting _isListeningToUpdates makes the first ViewCreated skip a second rebuild,
        /// because Initialize already builds the list.
        /// </summary>
        public override void Prepare()
        {
            base.Prepare();

            mHasRegisteredUser = UserService.HasFullyRegisteredUser();

            LoadPersonalisationDetails();
            _isListeningToUpdates = true;
            StartListeningForLanguageUpdates();
            StartListeningForProfilePictureChanges();
            SubscribeForGoRoleNavigationUpdates();
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Roles are loaded before the build because BuildDefaultNavigationList and the
            // category builders read _userRoles.
            _userRoles = await UserService.GetCurrentUserRolesAsync();

            await ReloadNavigation();
        }

        /// <summary>
        /// Declared async void, so the caller does not wait for the rebuild to finish.
        /// </summary>
        public override async void ViewCreated()
        {
            base.ViewCreated();

            // This is false only after ViewDestroy or Dispose, when the handlers were detached and
            // any changes in between were not received, so the menu and photo are rebuilt here.
            if (!_isListeningToUpdates)
            {
                await ReloadNavigation();
                ReloadProfileImage();
            }

            _isListeningToUpdates = true;

            // Calling these again after Prepare is harmless: the event hookups remove before
            // adding, and the messenger subscriptions skip tokens that already exist.
            StartListeningForLanguageUpdates();
            StartListeningForProfilePictureChanges();
            SubscribeForGoRoleNavigationUpdates();
        }

        #region ViewModel Binded Properties

        /// <summary>
        /// Setting this raises a change for the whole object; later photo updates change a property
        /// of this object and are announced through OnPersonalisationChanged instead.
        /// </summary>
        public PersonalisationDetails Personalisation
        {
            get
            {
                return mPersonDetails;
            }
            set
            {
                mPersonDetails = value;
                RaisePropertyChanged(() => Personalisation);
            }
        }

        public bool HasRegisteredUser
        {
            get
            {
                return mHasRegisteredUser;
            }
            set
            {
                mHasRegisteredUser = value;
                RaisePropertyChanged(() => HasRegisteredUser);
            }
        }

        public AnonymousHeaderInfo AnonHeaderInfo
        {
            get
            {
                return mAnonHeaderInfo ?? (mAnonHeaderInfo = new AnonymousHeaderInfo());
            }
        }

        /// <summary>
        /// Assigned only by LoadNavigation; replacing the list raises the change so bound views
        /// pick up the new categories.
        /// </summary>
        public List<NavigationCategoryItem> NavigationCategories
        {
            get
            {
                return mNavigationCategoryItems;
            }
            private set
            {
                mNavigationCategoryItems = value;
                RaisePropertyChanged(() => NavigationCategories);
            }
        }

        #endregion

        #region Navigation Build Methods

        /// <summary>
        /// Does nothing while initialNavigationLoaded is true, including when that flag came back
        /// true from a saved bundle; callers that need a fresh list go through ReloadNavigation,
        /// which clears the flag first.
        /// </summary>
        public async Task LoadNavigation()
        {
            //Only build the navigation once for now, since we're using hardcoded list
            if (!initialNavigationLoaded)
            {
                List<NavigationCategoryItem> navItems = await BuildDefaultNavigationList();
                NavigationCategories = navItems;

                initialNavigationLoaded = true;
            }
        }

        /// <summary>
        /// Category order follows the order of these checks, and the profile category is always
        /// appended last, so the list is never empty. For example, with vacancies and Go jobs
        /// switched off, roles Administrative, Employee and Health give time sheet, health,
        /// finance, my agreements and profile; Employee alone gives finance and profile.
        /// </summary>
        private async Task<List<NavigationCategoryItem>> BuildDefaultNavigationList()
        {
            var categories = new List<NavigationCategoryItem>();

            if (DependencyUtils.Resolve<IEnvironmentService>().VacanciesEnabled)
                categories.Add(CreateVacanciesCategory());

            // Contact users never get a Go category, and the registration status is fetched only
            // when a Go category can be built. Go-role users get the job entries; others get the
            // registration entry only when registration is switched on.
            if (EnvironmentService.GoJobsEnabled && !_userRoles.Contains(UserRole.Contact))
            {
                var gostatus = await GoRegistrationService.GetRegistrationStatusAsync();
                if (_userRoles.Contains(UserRole.Go))
                {
                    categories.Add(CreateGoCategoryForExistingGoUser(gostatus));
                }
                else if (EnvironmentService.GoJobsRegistrationEnabled)
                {
                    categories.Add(CreateGoCategoryForNewGoUser(gostatus));
                }
            }

            // The ExtraShifts role only adds an entry inside planning, so without Iplan it changes
            // nothing.
            if (_userRoles.Contains(UserRole.Iplan))
                categories.Add(CreatePlanningCategory(_userRoles.Contains(UserRole.ExtraShifts)));

            // Time sheet, health and agreements each require Administrative plus a second role;
            // they are checked in separate blocks so that each lands in its own position in the
            // list.
            if (_userRoles.Contains(UserRole.Administrative))
            {
                if (_userRoles.Contains(UserRole.Employee))
                    categories.Add(CreateHourRegistrationCategory(_userRoles.Contains(UserRole.TravelExpenses)));
            }

            if (_userRoles.Contains(UserRole.Administrative))
            {
                if (_userRoles.Contains(UserRole.Health))
                    categories.Add(CreateHealthCategory());
            }

            if (_userRoles.Contains(UserRole.Employee))
                categories.Add(CreateFinanceCategory());

            // Pairs with the holiday balance entry that CreateHourRegistrationCategory leaves out
            // for DORVIMEX users.
            if (_userRoles.Contains(UserRole.DORVIMEX))
                categories.Add(CreateLeaveDORVIMEXCategory());

            if (_userRoles.Contains(UserRole.Administrative))
            {
                if (_userRoles.Contains(UserRole.Employee))
                    categories.Add(CreateMyAgreementsCatergory());
            }

            categories.Add(CreateProfileCategory());

            return categories;
        }

        /// <summary>
        /// The entry set follows the registered flag captured in Prepare, not a fresh check at
        /// build time.
        /// </summary>
        private NavigationCategoryItem CreateProfileCategory()
        {
            var profileCategoryItem = new NavigationCategoryItem(
                NavigationCategory.Profile,
                Text.Get("navigation.category.profile.message"),
                CategoryClickedCommand);

            if (HasRegisteredUser)
            {
                CreateFooterItemsForUser(profileCategoryItem);
            }
            else
            {
                CreateProfileItemsForAnonymous(profileCategoryItem);
            }

            return profileCategoryItem;
        }

        /// <summary>
        /// Registered users get settings, support and logout, in that order; logout runs
        /// LogoutClickedCommand rather than a screen command.
        /// </summary>
        private void CreateFooterItemsForUser(NavigationCategoryItem profileCategoryItem)
        {
            //Sub Items
            profileCategoryItem.Items.Add(new NavigationSimpleItem(Text.Get("navigation.general.settings.message"),
                NavigationCommandFactory.Create(AppScreen.Settings, AnalyticsComponentName), "ic_settings"));

            profileCategoryItem.Items.Add(new NavigationSimpleItem(Text.Get("navigation.general.support.message"),
                NavigationCommandFactory.Create(AppScreen.HelpAndFeedback, AnalyticsComponentName), "ic_feedback"));

            profileCategoryItem.Items.Add(new NavigationSimpleItem(Text.Get("navigation.security.logout.message"), LogoutClickedCommand, "ic_lock"));
        }

        /// <summary>
        /// Anonymous users get create account, support, settings and login, so settings sits in a
        /// different position than it does for registered users.
        /// </summary>
        private void CreateProfileItemsForAnonymous(NavigationCategoryItem profileCategoryItem)
        {
            profileCategoryItem.Items.Add(new NavigationSimpleItem(Text.Get("navigation.security.createaccount.message"),
                NavigationCommandFactory.Create(AppScreen.CreateAccount, AnalyticsComponentName), "ic_profile"));

            profileCategoryItem.Items.Add(new NavigationSimpleItem(Text.Get("navigation.general.support.message"),
                NavigationCommandFactory.Create(AppScreen.HelpAndFeedback, AnalyticsComponentName), "ic_feedback"));

            profileCategoryItem.Items.Add(new NavigationSimpleItem(Text.Get("navigation.general.settings.message"),
                NavigationCommandFactory.Create(AppScreen.Settings, AnalyticsComponentName), "ic_settings"));

            profileCategoryItem.Items.Add(new NavigationSimpleItem(Text.Get("navigation.security.login.message"),
                NavigationCommandFactory.Create(AppScreen.Login, AnalyticsComponentName), "ic_logout"));
        }

        /// <summary>
        /// Built with NavigationCategory.Health as its category value and one vacancies entry;
        /// added only when the environment service reports vacancies enabled.
        /// </summary>
        private NavigationCategoryItem CreateVacanciesCategory()
        {
            var vacanciesHealthCategory = new NavigationCategoryItem(NavigationCategory.Health,
                Text.Get(Text.Get("navigation.category.searchjobs.message")),
                CategoryClickedCommand);

            vacanciesHealthCategory.Items.Add(new NavigationSimpleItem(Text.Get("navigation.searchjobs.vacancies.message"),
                NavigationCommandFactory.Create(AppScreen.VacanciesResult, AnalyticsComponentName), "ic_vacancies", false));

            return vacanciesHealthCategory;
        }

        private NavigationCategoryItem CreateHealthCategory()
        {
            var healthCategory = new NavigationCategoryItem(NavigationCategory.Health,
                Text.Get("navigation.category.health.message"),
                CategoryClickedCommand);

            healthCategory.Items.Add(new NavigationSimpleItem(Text.Get("navigation.health.sickness.message"),
                NavigationCommandFactory.Create(AppScreen.Health, AnalyticsComponentName), "ic_medical", false));

            return healthCategory;
        }

        /// <summary>
        /// Payments, payslips and annual statements are always present, so this category has three
        /// or four entries.
        /// </summary>
        private NavigationCategoryItem CreateFinanceCategory()
        {
            var financeCategory = new NavigationCategoryItem(NavigationCategory.Finances,
                Text.Get("navigation.category.finance.message"),
                CategoryClickedCommand);

            financeCategory.Items.Add(new NavigationSimpleItem(Text.Get("navigation.finance.payments.message"), NavigationCommandFactory.Create(AppScreen.Payments, AnalyticsComponentName), true, "ic_payment", false));

            financeCategory.Items.Add(new NavigationSimpleItem(Text.Get("navigation.finance.payslips.message"),
                NavigationCommandFactory.Create(AppScreen.Payslips, AnalyticsComponentName), true, "ic_payslip",false));

            financeCategory.Items.Add(new NavigationSimpleItem(Text.Get("navigation.finance.annuals.message"),
                NavigationCommandFactory.Create(AppScreen.AnnualStatements, AnalyticsComponentName), true,"ic_annualstatement", false));

            // The DORVIMEX calculator entry is appended after the three standard finance entries.
            if (_userRoles.Contains(UserRole.DORVIMEX))
                financeCategory.Items.Add(new NavigationSimpleItem(Text.Get("navigation.finance.ikbbmc.message"),
                    NavigationCommandFactory.Create(AppScreen.IKBBMC, AnalyticsComponentName), "basic_calculator", false));

            return financeCategory;
        }

        /// <summary>
        /// Entries in order: overview, then travel expenses when the caller passes true, then
        /// holiday balance unless the user holds DORVIMEX. For example, TravelExpenses plus
        /// DORVIMEX gives only overview and expenses.
        /// </summary>
        private NavigationCategoryItem CreateHourRegistrationCategory(bool includeTravelExpenses)
        {
            var timesheetCategory = new NavigationCategoryItem(NavigationCategory.TimeSheet,
                Text.Get("navigation.category.timesheet.message"),
                CategoryClickedCommand);

            timesheetCategory.Items.Add(new NavigationSimpleItem(Text.Get("navigation.timesheet.overview.message"),
                NavigationCommandFactory.Create(AppScreen.TimesheetOverview, AnalyticsComponentName), "ic_timesheets", false));

            if (includeTravelExpenses)
                timesheetCategory.Items.Add(new NavigationSimpleItem(Text.Get("navigation.expenses.overview.message"),
                    NavigationCommandFactory.Create(AppScreen.ExpensesOverview, AnalyticsComponentName), "basic_pen_nib", false));

            // DORVIMEX users get holiday balance through the separate leave category instead, so it is
            // left out here.
            if (!_userRoles.Contains(UserRole.DORVIMEX))
                timesheetCategory.Items.Add(new NavigationSimpleItem(Text.Get("navigation.timesheet.holidaybalance.message"),
                    NavigationCommandFactory.Create(AppScreen.HolidayBalance, AnalyticsComponentName), "ic_holidaybalance", false));

            return timesheetCategory;
        }

        /// <summary>
        /// Reuses the TimeSheet category value and the same text key for both the category title
        /// and its single entry.
        /// </summary>
        private NavigationCategoryItem CreateLeaveDORVIMEXCategory()
        {
            var leaveCategory = new NavigationCategoryItem(NavigationCategory.TimeSheet,
                Text.Get("navigation.timesheet.leave.message"),
                CategoryClickedCommand);

            leaveCategory.Items.Add(new NavigationSimpleItem(Text.Get("navigation.timesheet.leave.message"),
                NavigationCommandFactory.Create(AppScreen.LeaveDORVIMEX, AnalyticsComponentName), "basic_vacation", false));

            return leaveCategory;
        }

        /// <summary>
        /// Extra shifts, when enabled, sits between schedule and availability and shares the
        /// schedule icon.
        /// </summary>
        private NavigationCategoryItem CreatePlanningCategory(bool extraShifts)
        {
            var planningCategory = new NavigationCategoryItem(NavigationCategory.Planning,
                Text.Get("navigation.category.planning.message"),
                CategoryClickedCommand);

            planningCategory.Items.Add(new NavigationSimpleItem(Text.Get("navigation.planning.schedule.message"),
                NavigationCommandFactory.Create(AppScreen.ScheduleOverview, AnalyticsComponentName), "ic_schedule", false));

            if (extraShifts)
                planningCategory.Items.Add(new NavigationSimpleItem(Text.Get("navigation.planning.extrashifts.message"),
                    NavigationCommandFactory.Create(AppScreen.ExtraShifts, AnalyticsComponentName), "ic_schedule", false));

            planningCategory.Items.Add(new NavigationSimpleItem(Text.Get("navigation.planning.availability.message"),
                NavigationCommandFactory.Create(AppScreen.Availability, AnalyticsComponentName), "ic_availability", false));

            return planningCategory;
        }

        /// <summary>
        /// A deactivated registration shows only the activation entry, which opens the Go settings
        /// popup; any other status shows both the job overview and my jobs entries.
        /// </summary>
        private NavigationCategoryItem CreateGoCategoryForExistingGoUser(GoRegistrationStatus gostatus)
        {
            var goJobAlert = new NavigationCategoryItem(NavigationCategory.GoJobAlert,
                Text.Get("navigation.category.gojobalert.message"),
                CategoryClickedCommand);

            if (gostatus.Status == Code.Go.Common.RegistrationStatusEnum.Deactivated)
            {
                goJobAlert.Items.Add(new NavigationSimpleItem(Text.Get("navigation.gojobalert.activatejobs.message"),
                        NavigationCommandFactory.Create(AppScreen.GoSettingsPopup, AnalyticsComponentName), "ic_go", false));
            }
            else
            {
                goJobAlert.Items.Add(new NavigationSimpleItem(Text.Get("go.joboverview.navigation.title"),
                        NavigationCommandFactory.Create(AppScreen.GoJobs, AnalyticsComponentName), "ic_go", false));

                goJobAlert.Items.Add(new NavigationSimpleItem(Text.Get("go.myjobs.navigation.title"),
                        NavigationCommandFactory.Create(AppScreen.MyJobs, AnalyticsComponentName), "ic_go_myjobs", false));
            }

            return goJobAlert;
        }

        /// <summary>
        /// For users without the Go role, a deactivated registration shows the activation entry.
        /// Any other status shows one apply entry, whose command checks the status again when
        /// tapped because it may change after the menu was built.
        /// </summary>
        private NavigationCategoryItem CreateGoCategoryForNewGoUser(GoRegistrationStatus gostatus)
        {
            var goJobAlert = new NavigationCategoryItem(NavigationCategory.GoJobAlert,
                Text.Get("navigation.category.gojobalert.message"),
                CategoryClickedCommand);

            if (gostatus.Status == Code.Go.Common.RegistrationStatusEnum.Deactivated)
            {
                goJobAlert.Items.Add(new NavigationSimpleItem(Text.Get("navigation.gojobalert.activatejobs.message"),
                        NavigationCommandFactory.Create(AppScreen.GoSettingsPopup, AnalyticsComponentName), "ic_go", false));
            }
            else
            {
                goJobAlert.Items.Add(new NavigationSimpleItem(Text.Get("navigation.gojobalert.applyjobs.message"),
                        GoApplyClickedCommand, "ic_go", false));
            }




            return goJobAlert;
        }

        /// <summary>
        /// One network entry whose command chooses between the signed-in and not-signed-in screens
        /// at tap time.
        /// </summary>
        private NavigationCategoryItem CreateNetworkCategory()
        {
            var networkCategory = new NavigationCategoryItem(
                NavigationCategory.YachtNetwork,
                Text.Get("navigation.category.network.message"),
                CategoryClickedCommand);

            networkCategory.Items.Add(
                new NavigationSimpleItem(Text.Get("navigation.network.network.message"),
                        NetworkClickedCommand, "ic_network", false));

            return networkCategory;
        }

        private NavigationCategoryItem CreateMyAgreementsCatergory()
        {
            var myAgreementsCategory = new NavigationCategoryItem(
                NavigationCategory.MyAgreements,
                Text.Get("myagreementsoverview.menu.category.body", Code.Common.Services.Text.TextType.Body),
                CategoryClickedCommand);

            myAgreementsCategory.Items.Add(
                new NavigationSimpleItem(Text.Get("myagreementsoverview.menu.item.title"),
                        NavigationCommandFactory.Create(AppScreen.MyAgreements, AnalyticsComponentName),"docs_document", false));

            return myAgreementsCategory;
        }


        /// <summary>
        /// Reports that the profile is not loading, then reads the current profile synchronously.
        /// Image data is Base64 text decoded to raw bytes; a null or empty string leaves the photo
        /// unset, and text that is not valid Base64 makes FromBase64String throw FormatException.
        /// </summary>
        private void LoadPersonalisationDetails()
        {
            ToggleProfileLoadingState(false);

            var up = UserProfileService.CurrentUserProfile();

            Personalisation = new PersonalisationDetails(up.Name);

            if (!String.IsNullOrEmpty(up.ImageData))
            {
                Personalisation.PhotoImageSource = Convert.FromBase64String(up.ImageData);
            }
        }

        /// <summary>
        /// Each command is created on first use and then cached, so menu items from every rebuild
        /// share the same instance.
        /// </summary>
        private IMvxAsyncCommand LogoutClickedCommand => mLogoutClickCommand ?? (mLogoutClickCommand = new MvxAsyncCommand(LogoutClickedAsync));

        private IMvxCommand CategoryClickedCommand => mCategoryClickCommand ?? (mCategoryClickCommand = new MvxCommand<NavigationCategoryItem>(CategoryItemClicked));

        private IMvxAsyncCommand NetworkClickedCommand => mNetworkClickCommand ?? (mNetworkClickCommand = new MvxAsyncCommand(OnNetworkItemClicked));

        private IMvxAsyncCommand GoApplyClickedCommand => mGoApplyClickedCommand ?? (mGoApplyClickedCommand = new MvxAsyncCommand(OnGoApplyItemClicked));

        /// <summary>
        /// The status is fetched on tap instead of reusing the value seen at build time. Wait opens
        /// the waiting screen and every other status opens the card detail screen; the
        /// null-conditional skips navigation when the factory returns no command.
        /// </summary>
        private async Task OnGoApplyItemClicked()
        {
            var registrationStatus = await GoRegistrationService.GetRegistrationStatusAsync();
            switch (registrationStatus.Status)
            {
                case Code.Go.Common.RegistrationStatusEnum.Wait:
                    NavigationCommandFactory.Create(AppScreen.GoApplyWaiting, AnalyticsComponentName)?.Execute();
                    break;

                default:
                    NavigationCommandFactory.Create(AppScreen.GoCardDetail, AnalyticsComponentName)?.Execute();
                    break;
            }
        }

        /// <summary>
        /// The sign-in check runs on each tap, picking Network when signed in and
        /// NetworkNotSignedIn otherwise.
        /// </summary>
        private async Task OnNetworkItemClicked()
        {
            var isSignedIn = await NetworkContactService.IsSignedInAsync();

            var screenForNavigation = isSignedIn ? AppScreen.Network : AppScreen.NetworkNotSignedIn;

            NavigationCommandFactory.Create(screenForNavigation, AnalyticsComponentName).Execute();
        }

        /// <summary>
        /// The logout finishes before the flag is cleared and the clean login view model is shown,
        /// so the next load builds a fresh list instead of keeping the previous user's.
        /// </summary>
        private async Task LogoutClickedAsync()
        {
            await UserService.LogoutAsync();

            EnsureNavigationStateIsReset();

            await NavigateToCleanViewModel<PincodeLoginViewModel>();
        }

        private void CategoryItemClicked(NavigationCategoryItem categoryItem)
        {
        }

        private void OnProfileReloadingFailed(ServiceStatus status)
        {
            ToggleProfileLoadingState(false);
        }

        #endregion

        #region Event Handling and Language Specific Methods

        private void StartListeningForProfilePictureChanges()
        {
            //remove the listener first in order to avoid additional registrations
            UserProfileService.OnProfilePictureUpdated -= OnProfilePictureChanged;
            UserProfileService.OnProfilePictureUpdated += OnProfilePictureChanged;
        }

        private void StopListeningForProfilePictureChanges()
        {
            UserProfileService.OnProfilePictureUpdated -= OnProfilePictureChanged;
        }

        private void OnProfilePictureChanged(object sender, EventArgs e)
        {
            ReloadProfileImage();
        }

        /// <summary>
        /// Refreshes only the photo. Nothing happens when the profile, its image data or
        /// Personalisation is missing, so emptied image data leaves the previous photo in place.
        /// </summary>
        private void ReloadProfileImage()
        {
            var up = UserProfileService.CurrentUserProfile();

            if (up != null && !String.IsNullOrEmpty(up.ImageData) && Personalisation != null)
            {
                Personalisation.PhotoImageSource = Convert.FromBase64String(up.ImageData);

                RaisPersonalisationChanged();
            }
        }

        private void StartListeningForLanguageUpdates()
        {
            //remove the listener first in order to avoid additional registrations
            LanguageService.LanguageChanged -= OnLanguageChanged;
            LanguageService.LanguageChanged += OnLanguageChanged;
        }

        private void StopListeningForLanguageUpdates()
        {
            LanguageService.LanguageChanged -= OnLanguageChanged;
        }

        /// <summary>
        /// Rebuilds so that every Text.Get call runs again in the new language. Being async void,
        /// the language service does not wait for it, and the navigator is told only once the
        /// rebuild is done.
        /// </summary>
        private async void OnLanguageChanged(object sender, LanguageChangedEventArgs args)
        {
            await ReloadNavigation();

            //Pass the language change event on to the navigator, so it can update the security urls
            SecuredNavigator.OnLanguageChanged();
        }

        #endregion

        /// <summary>
        /// Clearing the flag first forces LoadNavigation to build, and the parent is notified only
        /// after the new list is assigned.
        /// </summary>
        private async Task ReloadNavigation()
        {
            EnsureNavigationStateIsReset();
            await LoadNavigation();

            NotifyParentForNavigationChange();
        }

        public event EventHandler IsRefreshed;

        private void Navigate(IMvxCommand command) => command.Execute();

        /// <summary>
        /// Passes the optional presentation bundle to the secured navigator's clean navigation.
        /// </summary>
        private async Task NavigateToCleanViewModel<TViewModel>(IMvxBundle presentationBundle = null)
            where TViewModel : IMvxViewModel
        {
            await SecuredNavigator.NavigateToCleanViewModel<TViewModel>(presentationBundle);
        }

        private void RaiseIsRefreshed()
        {
            IsRefreshed?.Invoke(this, null);
        }

        public string ScreenTitle => null;

        private void RaisPersonalisationChanged() => OnPersonalisationChanged?.Invoke(this, new EventArgs());

        public event EventHandler OnPersonalisationChanged;
        public event EventHandler<LoadingProfileStateChangedArgs> LoadingProfileStateChanged;

        /// <summary>
        /// Public so other callers can report loading; inside this class it is only called with
        /// false.
        /// </summary>
        public void ToggleProfileLoadingState(bool loading)
        {
            LoadingProfileStateChanged?.Invoke(this, new LoadingProfileStateChangedArgs(loading));
        }

        public class LoadingProfileStateChangedArgs : EventArgs
        {
            public LoadingProfileStateChangedArgs(bool loading)
            {
                IsLoading = loading;
            }

            public bool IsLoading { get; private set; }
        }

        private void NotifyParentForNavigationChange()
        {
            if (ParentViewModel != null)
            {
                ParentViewModel.RaiseSubviewChanged();
            }
        }


        /// <summary>
        /// Each subscription is created only while its token is null, and nothing is subscribed
        /// when no messenger resolves. Once UnsubscribeFromRoleUpdates nulls the tokens, this
        /// method can subscribe again on the next ViewCreated.
        /// </summary>
        public void SubscribeForGoRoleNavigationUpdates()
        {
            var messenger = DependencyUtils.Resolve<IMvxMessenger>();

            if (messenger == null)
            {
                return;
            }

            if ((_roleMessageSubscription == null))
            {
                _roleMessageSubscription = messenger.Subscribe<MvxUserRolesUpdatedMessage>(OnRolesUpdated);
            }

            if (_goRegistrationStatusChangedToken == null)
            {
                _goRegistrationStatusChangedToken = messenger.Subscribe<MvxGoRegistrationStatusChangedMessage>(OnReceivedGoRegistrationStatusChangedMessage);
            }

            if (_goStatusChangedToken == null)
            {
                _goStatusChangedToken = messenger.Subscribe<GoActiveStatusChangedMessage>(OnGoActiveStatusChanged);
            }
        }

        /// <summary>
        /// Roles are fetched again before rebuilding because the build reads _userRoles. The Go
        /// handlers below only rebuild, since the build reads the Go status itself whenever a Go
        /// category applies.
        /// </summary>
        private async void OnRolesUpdated(MvxUserRolesUpdatedMessage mvxRoleMessage)
        {
            _userRoles = await UserService.GetCurrentUserRolesAsync();
            await ReloadNavigation();
        }

        private async void OnReceivedGoRegistrationStatusChangedMessage(MvxGoRegistrationStatusChangedMessage msg)
        {
            await ReloadNavigation();
        }

        private async void OnGoActiveStatusChanged(GoActiveStatusChangedMessage obj)
        {
            await ReloadNavigation();
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            // True only when the bundle, its data and the key all exist and the stored text parses
            // as true; any missing piece sets the flag to false.
            initialNavigationLoaded = state != null && state.Data != null && state.Data.ContainsKey(KeyNavLoaded) && BooleanUtils.ParseBool(state.Data[KeyNavLoaded]);
            base.ReloadFromBundle(state);
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            // bool.ToString writes True or False as text, which ReloadFromBundle hands to
            // BooleanUtils.ParseBool.
            bundle.Data.Add(KeyNavLoaded, initialNavigationLoaded.ToString());

            base.SaveStateToBundle(bundle);
        }

        /// <summary>
        /// Clears _isListeningToUpdates so that a recreated view reloads in ViewCreated. Dispose
        /// below does the same teardown without the base view call.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            _isListeningToUpdates = false;
            StopListeningForLanguageUpdates();
            StopListeningForProfilePictureChanges();
            UnsubscribeFromRoleUpdates();
        }

        public void Dispose()
        {
            _isListeningToUpdates = false;
            StopListeningForLanguageUpdates();
            StopListeningForProfilePictureChanges();
            UnsubscribeFromRoleUpdates();
        }

        /// <summary>
        /// With the flag false, the next LoadNavigation call builds the list again.
        /// </summary>
        private void EnsureNavigationStateIsReset()
        {
            initialNavigationLoaded = false;
        }

        /// <summary>
        /// For each active token, unsubscribes when a messenger resolves, then disposes and nulls
        /// the token even when none resolves. The nulling is what lets
        /// SubscribeForGoRoleNavigationUpdates subscribe afresh later.
        /// </summary>
        public void UnsubscribeFromRoleUpdates()
        {
            if (_roleMessageSubscription != null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<MvxUserRolesUpdatedMessage>(_roleMessageSubscription);

                if (_roleMessageSubscription != null)
                {
                    _roleMessageSubscription.Dispose();
                    _roleMessageSubscription = null;
                }
            }

            if (_goRegistrationStatusChangedToken != null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<MvxGoRegistrationStatusChangedMessage>(_goRegistrationStatusChangedToken);

                if (_goRegistrationStatusChangedToken != null)
                {
                    _goRegistrationStatusChangedToken.Dispose();
                    _goRegistrationStatusChangedToken = null;
                }
            }

            if (_goStatusChangedToken != null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<GoActiveStatusChangedMessage>(_goStatusChangedToken);

                if (_goStatusChangedToken != null)
                {
                    _goStatusChangedToken.Dispose();
                    _goStatusChangedToken = null;
                }
            }
        }
    }
}
