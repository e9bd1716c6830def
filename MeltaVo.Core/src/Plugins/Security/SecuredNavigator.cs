/*
 * Decides which screen the app shows at start-up and each time it returns to the foreground, and
 * sends the user through the pincode login when a logon is needed. Stored deep-link values
 * (activation key, vacancy id, vacancy search query, Go query, onboarding flag) and a stored push
 * notification are turned into a NavigationObject in a fixed priority order. The StartAppSecured
 * methods set a starting flag that the next AppWentToForeground call consumes, so start-up and
 * foreground handling don't both navigate. Subclasses fill in the empty virtual hooks, such as
 * ClearBackStack, which each clean navigation calls first.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using MvvmCross.Plugin.Messenger;
using MeltaVo.Core.Code.Vacancies.VacanciesDetail;
using MeltaVo.Core.Code.Go.GoTabs;
using MeltaVo.Core.Code.Vacancies.VacanciesTabs;
using MeltaVo.Core.Code.Inbox.Common;
using MeltaVo.Core.Model.Vacancies;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels;
using MeltaVo.Core.ViewModels.Main;
using MeltaVo.Core.ViewModels.Pincode;
using MeltaVo.Core.ViewModels.Account;
using MeltaVo.Core.ViewModels.TokenExpired;
using MeltaVo.Core.Plugins.ScreenTracking;
using MeltaVo.Core.Code.Onboarding.Online.Overview;
using IGoRegistrationService = MeltaVo.Core.Code.Go.Common.GoService.IGoRegistrationService;
using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;
using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;
using IAppSettingService = MeltaVo.Core.Code.Common.Services.AppSettings.IAppSettingService;

namespace MeltaVo.Core.Plugins.Security
{
    public class SecuredNavigator : ISecuredNavigator
    {
        /// <summary>
        /// Filled by MvvmCross property injection, so these stay null until the container sets
        /// them; only CheckIfOpenGoRegistrationStatusHasChanged checks UserService for null.
        /// </summary>
        [MvxInject] public IUserService UserService { get; set; }

        [MvxInject] public IAnalyticsService AnalyticsService { get; set; }

        [MvxInject] public IMvxNavigationService MvxNavigationService { get; set; }

        [MvxInject] public IAppSettingService AppSettingService { get; set; }

        /// <summary>
        /// Set from outside when the app is opened from a push notification.
        /// GetNavigationObjectFromPushNotification clears it once it has used it, so each
        /// notification yields a destination only once.
        /// </summary>
        public PushNotificationLaunchInfo CurrentPushnotificationLaunchInfo { get; set; }

        public bool IsAppInForeground { get; private set; }
        public bool HideScreenWhenInActive { get; set; }

        /// <summary>
        /// Keys passed to LoadNavigationInfo, each read with an empty-string default, to fetch
        /// values stored for deep links.
        /// </summary>
        public const string ActivationKey = "activationKey";

        public const string VacancyDetailIdKey = "VacancyDetailIdKey";

        public const string QueryKey = "QueryKey";
        public const string VacancySearchQueryKey = "VacancySearchQueryKey";
        public const string GoQueryKey = "GOJobsQueryKey";
        public const string DigitalOnboardingQueryKey = "DigitalOnboardingQueryKey";

        /// <summary>
        /// Each field holds the last value read by the matching ShouldOpen check. The navigation
        /// code reads mVacancyIdToOpen and mVacancySearchQueryToOpen after those checks, so a check
        /// must run before its value is used.
        /// </summary>
        private string mVacancyIdToOpen;
        private string mVacancySearchQueryToOpen;
        private string mGoQueryToOpen;
        private string mDigitalOnboarding;

        /// <summary>
        /// Guards the two start flags, which are shared by the StartAppSecured methods and
        /// AppWentToForeground.
        /// </summary>
        private readonly object thisLock = new object();

        /// <summary>
        /// Set by DoStartApp. The next AppWentToForeground call resets it and returns early, so it
        /// skips its own navigation.
        /// </summary>
        private bool mIsStartingApp = false;

        /// <summary>
        /// Set when AppWentToForeground has just opened a vacancy link itself, so the same call
        /// stops at the flag check instead of navigating again.
        /// </summary>
        private bool mIsStartingAppFromUrl = false;


        public SecuredNavigator()
        {
            HideScreenWhenInActive = true;
        }

        /// <summary>
        /// The user service records its last verified time, and then IsAppInForeground turns false.
        /// </summary>
        public void AppWentToBackground()
        {
            UserService.UpdateLastVerifiedTime();
            IsAppInForeground = false;
        }

        /// <summary>
        /// The confirmation view model takes a string, so an AccountNavigationInfo carrying the key
        /// is serialized to JSON. The back stack is cleared so the confirmation screen becomes the
        /// root.
        /// </summary>
        public async Task ActivateAccount(string activationKey)
        {
            var accountNavigationInfo = new AccountNavigationInfo(string.Empty, AccountActivationState.AccountActivationConfirmation, activationKey);
            string accountNavigationObject = DependencyUtils.Resolve<IMvxJsonConverter>().SerializeObject(accountNavigationInfo);
            ClearBackStack();
            await MvxNavigationService.Navigate<AccountCreationConfirmViewModel, string>(accountNavigationObject);
        }

        private void TrackUserData()
        {
            // Starts the analytics update on the thread pool without awaiting it, so it doesn't
            // delay foreground handling.
            Task.Run(UserService.UpdateUserDataAnalyticsAsync);
        }

        /// <summary>
        /// Example: a stored query with the keys utm_source, UTM_Medium and page passes only
        /// utm_source and UTM_Medium on, because the prefix test ignores case. An absent or empty
        /// query makes no SetUtmTags call.
        /// </summary>
        private void ApplyUtmTagAnalytics()
        {
            string query = DependencyUtils.Resolve<INativeNavigationInfoService>()?.LoadNavigationInfo(QueryKey, string.Empty);
            if (string.IsNullOrEmpty(query))
            {
                return;
            }
            var parameters = UrlUtilities.ParseQueryString(query);
            var utmParameters = parameters.Where(x => x.Key.StartsWith("utm_", StringComparison.OrdinalIgnoreCase)).ToDictionary(p => p.Key, p => p.Value);
            AnalyticsService.SetUtmTags(utmParameters);
        }

        /// <summary>
        /// It is async void, so callers can't await it or catch its exceptions. The order is fixed:
        /// an account activation beats everything, then a direct vacancy link, then the start-up
        /// guard, then the choice of destination and the pincode decision. The Go registration
        /// check runs last on every path that gets past the guard.
        /// </summary>
        public async void AppWentToForeground()
        {
            IsAppInForeground = true;

            TrackUserData();

            ApplyUtmTagAnalytics();

            string activationKey = DependencyUtils.Resolve<INativeNavigationInfoService>()?.LoadNavigationInfo(ActivationKey, string.Empty);

            // A pending activation key ends all other link and login handling for this call.
            if (!string.IsNullOrEmpty(activationKey))
            {
                await ActivateAccount(activationKey);
                return;
            }

            //check for vacancy link
            LogTrace.TaggedTrace("SecuredNavigator", "AppWentToForeground: Checking if we should open vacancy link");
            // The vacancy opens at once only when no start-up is in progress and the user is
            // logged on. OpenVacancyDetails is started but not awaited.
            if (!mIsStartingApp && !UserService.NeedsToLogon() && ShouldOpenVacancyLink())
            {
                LogTrace.TaggedTrace("SecuredNavigator", "AppWentToForeground: Opening vacancy link");
                OpenVacancyDetails();
                mIsStartingAppFromUrl = true;
            }

            // If DoStartApp or the vacancy link above has already navigated, this clears both
            // flags and stops, so the next foreground call runs in full.
            lock (thisLock)
            {
                if (mIsStartingApp || mIsStartingAppFromUrl)
                {
                    mIsStartingApp = false;
                    mIsStartingAppFromUrl = false;
                    return;
                }
            }

            // Takes the first match in this order: vacancy link, vacancy search link, Go link
            // (only for users with the Go role), digital onboarding link, then a stored push
            // notification, and null if none applies. Example: with both a vacancy id and a search
            // query stored, the vacancy id wins and the query is never parsed. A search query that
            // doesn't parse gives null, and the later options are not tried.
            var navigationObject = ShouldOpenVacancyLink()
                ? new NavigationObject { NavigateToModelType = typeof(VacanciesDetailViewModel).FullName, Data = mVacancyIdToOpen }
                : (ShouldOpenVacancySearchLink()
                    ? await GetVacanciesSearchNavigationObject()
                    : (await ShouldOpenGoLink()
                        ? new NavigationObject { NavigateToModelType = typeof(GoJobOverviewSubViewModel).FullName }
                        : (ShouldOpenDigitalOnboardingLink() ? GetDigitalOnboardingNavigationObject() : GetNavigationObjectFromPushNotification())));

            // When there is a destination, listeners are told through the messenger that the
            // token-expired state has ended.
            if (navigationObject != null)
            {
                DependencyUtils.Resolve<IMvxMessenger>()?.Publish(new MvxTokenExpiredCompletedMessage(this));
            }

            var isPincodeView = await DependencyUtils.Resolve<IScreenTracker>().IsPincodeView();

            // The pincode screen opens when a logon is needed and it isn't already showing, or
            // when there is a destination to carry through the login as a type name and data.
            // Example: already on the pincode screen with no link falls through to DoNothing. A
            // logged-on user with a destination gets MainViewModel as the new root, with the
            // NavigationObject passed in.
            if (UserService.NeedsToLogon() && (!isPincodeView || navigationObject != null))
            {
                UserService.SetLoggedOut();
                RaiseShowPincode(navigationObject);
                AbstractBaseViewModel.IsTokenExpiredVisible = false;
                await ShowPincode(new PincodeLoginNavParams { NavigateToModelType = navigationObject?.NavigateToModelType, Data = navigationObject?.Data });
            }
            else if (!UserService.NeedsToLogon() && navigationObject != null)
            {
                RaiseShowCleanViewModel(navigationObject);
                await this.NavigateToCleanViewModel<MainViewModel, NavigationObject>(navigationObject);
            }
            else
            {
                DoNothing();
            }

            // Runs after the navigation above has been awaited.
            await CheckIfOpenGoRegistrationStatusHasChanged();
        }

        /// <summary>
        /// The two outcomes are local functions so that DoStartApp can choose between them. Only
        /// their code up to the first await runs inside the lock; the rest continues after the lock
        /// is released.
        /// </summary>
        public void StartAppSecured<T>() where T : IMvxViewModel
        {
            lock (thisLock)
            {
                async void OnShowPincode()
                {
                    RaiseShowPincode(null);
                    await ShowPincode(new PincodeLoginNavParams());
                }

                async void OnShowViewModel()
                {
                    RaiseShowViewModel();
                    await MvxNavigationService.Navigate<T>();
                }

                DoStartApp(OnShowPincode, OnShowViewModel);
            }
        }

        /// <summary>
        /// Works like StartAppSecured but passes a destination. A null parameterValuesObject is
        /// replaced by one built from stored links or the push notification, and if that is null as
        /// well, the pincode screen or T opens without one.
        /// </summary>
        public void StartAppSecuredWithParameterValues<T>(NavigationObject parameterValuesObject) where T : IMvxViewModel<NavigationObject>
        {
            lock (thisLock)
            {
                async void OnShowPincode()
                {
                    NavigationObject navigationObject = await GetNavigationObject(parameterValuesObject);
                    RaiseShowPincode(navigationObject);
                    if (navigationObject != null)
                    {
                        await ShowPincode(new PincodeLoginNavParams
                        {
                            NavigateToModelType = navigationObject.NavigateToModelType,
                            Data = navigationObject.Data
                        });
                    }
                    else
                    {
                        await ShowPincode(new PincodeLoginNavParams
                        {
                            
                        });
                    }
                }

                async void OnShowViewModel()
                {
                    var navigationObject = await GetNavigationObject(parameterValuesObject);
                    RaiseShowViewModel();
                    if (navigationObject != null)
                    {
                        await MvxNavigationService.Navigate<T, NavigationObject>(navigationObject);
                    }
                    else
                    {
                        await MvxNavigationService.Navigate<T>();
                    }
                }
                DoStartApp(OnShowPincode, OnShowViewModel);
            }
        }

        /// <summary>
        /// Returns a non-null argument unchanged. Otherwise it uses the same priority order as
        /// AppWentToForeground, and each ShouldOpen check refreshes its field as it goes.
        /// </summary>
        private async Task<NavigationObject> GetNavigationObject(NavigationObject parameterValuesObject)
        {
            if (parameterValuesObject == null)
            {
                parameterValuesObject = ShouldOpenVacancyLink()
                    ? new NavigationObject { NavigateToModelType = typeof(VacanciesDetailViewModel).FullName, Data = mVacancyIdToOpen }
                    : (ShouldOpenVacancySearchLink()
                        ? await GetVacanciesSearchNavigationObject()
                        :  (await ShouldOpenGoLink()
                            ? new NavigationObject { NavigateToModelType = typeof(GoJobOverviewSubViewModel).FullName }
                            : (ShouldOpenDigitalOnboardingLink() 
                                ? GetDigitalOnboardingNavigationObject() 
                                : GetNavigationObjectFromPushNotification())));
            }

            return parameterValuesObject;
        }

        /// <summary>
        /// Marks a start as in progress before navigating, so the following AppWentToForeground
        /// call skips its own navigation. The pincode path is taken only for a fully registered
        /// user who needs to log on; everyone else goes straight to the view model. The Go
        /// registration check runs on the thread pool without being awaited.
        /// </summary>
        private void DoStartApp(Action OnShowPincode, Action OnShowViewModel)
        {
            mIsStartingApp = true;
            AbstractBaseViewModel.IsTokenExpiredVisible = false;
            if (UserService.HasFullyRegisteredUser() && UserService.NeedsToLogon())
            {
                UserService.SetLoggedOut();
                OnShowPincode?.Invoke();
            }
            else
            {
                OnShowViewModel?.Invoke();
            }

            Task.Run(async () => { await CheckIfOpenGoRegistrationStatusHasChanged(); });
        }

        /// <summary>
        /// All three overloads follow the same steps: run the pre-pincode hook when T is
        /// PincodeLoginViewModel, clear the back stack so the target becomes the root, then
        /// navigate.
        /// </summary>
        public async Task NavigateToCleanViewModel<T>() where T : IMvxViewModel
        {
            if (IsPincodeScreenViewModelRequest<T>())
            {
                DoBeforePincodeShown();
            }
            ClearBackStack();
            await MvxNavigationService.Navigate<T>();
        }

        public async Task NavigateToCleanViewModel<T>(IMvxBundle presentationBundle) where T : IMvxViewModel
        {
            if (IsPincodeScreenViewModelRequest<T>())
            {
                DoBeforePincodeShown();
            }
            ClearBackStack();
            await MvxNavigationService.Navigate<T>(presentationBundle);
        }

        public async Task NavigateToCleanViewModel<T, N>(N navigationObject) where T : IMvxViewModel<N>
        {
            if (IsPincodeScreenViewModelRequest<T>())
            {
                DoBeforePincodeShown();
            }
            ClearBackStack();
            await MvxNavigationService.Navigate<T, N>(navigationObject);
        }

        /// <summary>
        /// True only when T is exactly PincodeLoginViewModel; a subclass doesn't match, because the
        /// types are compared for equality.
        /// </summary>
        private bool IsPincodeScreenViewModelRequest<T>() where T : IMvxViewModel
        {
            var pincodeScreenType = typeof(T);
            var requestedScreenType = typeof(PincodeLoginViewModel);
            return pincodeScreenType == requestedScreenType;
        }

        /// <summary>
        /// Each check reads the stored value again and keeps it in its field, so
        /// AppWentToForeground calling it twice reads it twice. If the service resolves to null,
        /// the ?. gives null and the check returns false.
        /// </summary>
        private bool ShouldOpenVacancyLink()
        {
            mVacancyIdToOpen = DependencyUtils.Resolve<INativeNavigationInfoService>()?.LoadNavigationInfo(VacancyDetailIdKey, string.Empty);
            return !string.IsNullOrEmpty(mVacancyIdToOpen);
        }

        private bool ShouldOpenVacancySearchLink()
        {
            mVacancySearchQueryToOpen = DependencyUtils.Resolve<INativeNavigationInfoService>()?.LoadNavigationInfo(VacancySearchQueryKey, string.Empty);
            return !string.IsNullOrEmpty(mVacancySearchQueryToOpen);
        }

        private async Task<bool> ShouldOpenGoLink()
        {
            mGoQueryToOpen = DependencyUtils.Resolve<INativeNavigationInfoService>()?.LoadNavigationInfo(GoQueryKey, string.Empty);
            // The role lookup runs only when a Go query is stored, because && stops at the first
            // false operand.
            return !string.IsNullOrEmpty(mGoQueryToOpen) && (await UserService.GetCurrentUserRolesAsync()).Contains(UserRole.Go);
        }

        private bool ShouldOpenDigitalOnboardingLink()
        {
            mDigitalOnboarding = DependencyUtils.Resolve<INativeNavigationInfoService>()?.LoadNavigationInfo(DigitalOnboardingQueryKey, string.Empty);
            return !string.IsNullOrEmpty(mDigitalOnboarding);
        }

        /// <summary>
        /// Opens MainViewModel as the new root and has it show the vacancy stored by
        /// ShouldOpenVacancyLink; nothing happens if no id is stored.
        /// </summary>
        private async void OpenVacancyDetails()
        {
            if (!string.IsNullOrEmpty(mVacancyIdToOpen))
            {
                var navigationObject = new NavigationObject
                {
                    NavigateToModelType = typeof(VacanciesDetailViewModel).FullName,
                    Data = mVacancyIdToOpen
                };
                
                await this.NavigateToCleanViewModel<MainViewModel, NavigationObject>(navigationObject);
            }
        }

        private NavigationObject GetDigitalOnboardingNavigationObject()
        {
            return new NavigationObject
            {
                NavigateToModelType = typeof(OnlineOnboardingOverviewViewModel).FullName
            };
        }

        /// <summary>
        /// Uses the query read by the last ShouldOpenVacancySearchLink call. The parsed criteria
        /// are saved in ITemporaryDataService under "VacanciesCurrentSearchCriteria" before
        /// returning. The returned object names only the target type and has no Data, and null
        /// comes back when parsing gives no criteria.
        /// </summary>
        private async Task<NavigationObject> GetVacanciesSearchNavigationObject()
        {
            var searchCriteria = UrlUtilities.ParseVacancySearchQuery(mVacancySearchQueryToOpen);
            if (searchCriteria == null)
            {
                return null;
            }

            var navigationObject = new NavigationObject
            {
                NavigateToModelType = typeof(VacanciesResultSubViewModel).FullName
            };

            var navigationInfo = new VacancyNavigationInfo()
            {
                SearchRequest = searchCriteria
            };

            await DependencyUtils.Resolve<ITemporaryDataService>().StoreSelection("VacanciesCurrentSearchCriteria", navigationInfo);

            return navigationObject;
        }


        /// <summary>
        /// Runs the pre-pincode hook, clears the stack, then opens the login screen with parameters
        /// that may carry a destination to open after logon.
        /// </summary>
        private async Task ShowPincode(PincodeLoginNavParams parameterValuesObject)
        {
            DoBeforePincodeShown();
            //Clean the page stack first
            ClearBackStack();
            //This is the login screen
            await MvxNavigationService.Navigate<PincodeLoginViewModel, PincodeLoginNavParams>(parameterValuesObject);
        }

        /// <summary>
        /// These public entry points forward to the virtual hooks below, whose base versions do
        /// nothing.
        /// </summary>
        public void AppLaunched()
        {
            DoWhenAppLaunched();
        }

        public void OnUserUnregistered()
        {
            DoWhenUserUnregisted();
        }

        public void OnUserRegistered()
        {
            DoWhenUserRegisted();
        }

        public void OnLanguageChanged()
        {
            DoWhenLanguageChanged();
        }

        #region platform specific methods

        private NavigationObject GetNavigationObjectFromPushNotification()
        {
            try
            {
                var notification = CurrentPushnotificationLaunchInfo;
                // && binds tighter than ||, so this reads as "no notification, or a free message
                // with both title and text empty". Such a free message is skipped and stays
                // stored.
                if (notification is null || notification.ActionId == InboxMessageType.FreeMessage.ToString() && string.IsNullOrEmpty(notification.PushnotificationTitle) && string.IsNullOrEmpty(notification.PushnotificationText))
                {
                    return null;
                }

                // Cleared before the result is built, so a later call can't use the same
                // notification again.
                CurrentPushnotificationLaunchInfo = null;

                // Only Data is set, holding the whole launch info as JSON; NavigateToModelType
                // stays unset.
                var pushNotificationNavigationObject = new NavigationObject
                {
                    Data = DependencyUtils.Resolve<IMvxJsonConverter>().SerializeObject(notification)
                };

                return pushNotificationNavigationObject;
            }
            catch (Exception e)
            {
                // Any exception is logged and the method returns null, so the caller carries on
                // with no push destination.
                LogTrace.TaggedTrace("SecuredNavigator", "Error occurred in GetNavigationObject", e);
            }

            return null;
        }

        /// <summary>
        /// Acts only when Go jobs are enabled and the user doesn't yet have the Go role. It then
        /// asks for the registration status and syncs when the status is anything other than
        /// NoOpenRegistration. It returns early if a needed service or the role list is missing.
        /// </summary>
        private async Task CheckIfOpenGoRegistrationStatusHasChanged()
        {
            var environmentService = DependencyUtils.Resolve<IEnvironmentService>();
            if (!(environmentService?.GoJobsEnabled ?? false) || UserService == null)
            {
                return;
            }

            var goRegistrationService = DependencyUtils.Resolve<IGoRegistrationService>();
            var userRoles = await UserService.GetCurrentUserRolesAsync();
            if (goRegistrationService is null || userRoles == null)
            {
                return;
            }


            if (!userRoles.Contains(UserRole.Go))
            {
                GoRegistrationStatus gostatus = await goRegistrationService.GetRegistrationStatusAsync();

                if (gostatus != null && gostatus.Status != Code.Go.Common.RegistrationStatusEnum.NoOpenRegistration)
                {
                    await goRegistrationService.Sync();
                }
            }
        }

        /// <summary>
        /// Empty hooks that subclasses override to run their own work at these points.
        /// </summary>
        protected virtual void DoWhenAppLaunched()
        {
        }

        protected virtual void DoBeforePincodeShown()
        {
        }

        protected virtual void DoWhenUserUnregisted()
        {
        }

        protected virtual void DoWhenUserRegisted()
        {
        }

        /// <summary>
        /// Function performed when the app language is changed
        /// </summary>
        protected virtual void DoWhenLanguageChanged()
        {
        }

        /// <summary>
        /// Function for removing back stack on navigation. This needs to be platform sepcific
        /// </summary>
        protected virtual void ClearBackStack()
        {
        }

        /// <summary>
        /// Function that is overwritten by a platform specific implementation, where the app will do nothing.
        /// This is needed to receive the app launch event and start the splash screen
        /// </summary>
        protected virtual void DoNothing()
        {
        }

        /// <summary>
        /// Called just before navigating to a clean view model, the pincode screen or the start
        /// view model, so subclasses can act first.
        /// </summary>
        protected virtual void RaiseShowCleanViewModel(NavigationObject navigationObject)
        {
        }

        protected virtual void RaiseShowPincode(object parameterValuesObject)
        {
        }

        protected virtual void RaiseShowViewModel()
        {
        }

        #endregion
    }
}
