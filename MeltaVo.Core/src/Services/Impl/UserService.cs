/*
 * Keeps the app's record of the signed-in user. It logs in with a username and password against
 * the mobile API, stores the resulting user and role flags through the user repository, and guards
 * later access with a four-digit pincode that blocks after three wrong tries. Login state lives in
 * app settings (registered, logged out, anonymous, last verified time), which NeedsToLogon reads
 * together with a five-minute verification window. Roles are refreshed from the account-rights
 * resource when forced or when the in-memory sync time is older than four hours; a change updates
 * analytics dimensions, syncs the Go registration, raises OnRoleSetChanged and publishes a
 * messenger message. Sync, the pull-sync entry point, fills a missing username or account
 * identifier from the profile resource and then runs the periodic role sync.
 */
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using Plugin.PushNotification;
using MeltaVo.Core.Code.Account.Services;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Extensions;
using MeltaVo.Core.Code.Common.Models;
using MeltaVo.Core.Code.Common.Services.AppSettings;
using MeltaVo.Core.Code.Common.Services.BackgroundServiceControl;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.Environment;
using MeltaVo.Core.Code.Common.Syncing.Interfaces;
using MeltaVo.Core.Code.Go.Common.GoService;
using MeltaVo.Core.Code.Onboarding.Common.OnboardingService;
using MeltaVo.Core.Managers;
using MeltaVo.Core.Model;
using MeltaVo.Core.Model.Account.Enums;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Repositories;
using MeltaVo.Core.Services.MvxPubslishes;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Requests.Account;
using MeltaVo.Core.Services.Rest.Responses;
using MeltaVo.Core.Utils;
using MileFen.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeltaVo.Core.Services.Impl
{
    using IEnvironmentService = MeltaVo.Core.Code.Common.Services.Environment.IEnvironmentService;
    using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;
    using IAppSettingService = MeltaVo.Core.Code.Common.Services.AppSettings.IAppSettingService;
    using UserRole = MeltaVo.Core.Code.Common.Models.UserRole;
    using IAccountService = MeltaVo.Core.Code.Account.Services.IAccountService;

    public class UserService : AbstractCacheable, IUserService, IPullSyncable
    {
        const string LogTag = "UserService";

        /// <summary>
        /// Resource paths passed to MobileApiService; the service resolves them against its own
        /// base address.
        /// </summary>
        const string LoginResource = "login";
        const string LogoutResource = "logout";
        const string AccountRightsResource = "account/rights";
        const string GetProfileResource = "profile";

        /// <summary>
        /// Only RolesSyncedTimeExceeded takes this lock, around its read of mRolesSyncedTime.
        /// </summary>
        private readonly object thisLock = new object();

        /// <summary>
        /// A stored retry count at or above this value blocks pincode entry; VerifyPincodeAsync
        /// reports the block on the wrong attempt that brings the count to exactly this value.
        /// </summary>
        private const int MaximumPincodeRetryCount = 3;

        [MvxInject]
        public IDeviceInfoService DeviceInfoService { get; set; }

        [MvxInject]
        public IAppSettingService AppSettingService { get; set; }

        [MvxInject]
        public IUserSettingService UserSettingService { get; set; }

        [MvxInject]
        public IEnvironmentService EnvironmentService { get; set; }

        [MvxInject]
        public IMobileApiService MobileApiService { get; set; }

        [MvxInject]
        public ILanguageService LanguageService { get; set; }

        [MvxInject]
        public IUserProfileService UserProfileService { get; set; }

        [MvxInject]
        public IGoogleAnalyticsService GoogleAnalyticsService { get; set; }

        [MvxInject]
        public IDeviceRegistrationService DeviceRegistrationService { get; set; }

        [MvxInject]
        public IAppManager AppManager { get; set; }

        [MvxInject]
        public IVersionHistoryService VersionHistoryService { get; set; }

        [MvxInject]
        public IAnalyticsService AnalyticsService { get; set; }

        [MvxInject]
        public IGoRegistrationService GoRegistrationService { get; set; }

        [MvxInject]
        public IOnboardingService OnboardingService { get; set; }

        /// <summary>
        /// Backing field for UserRepository, resolved from the container on first access and then
        /// reused.
        /// </summary>
        private IUserRepository _userRepository;
        protected IUserRepository UserRepository
        {
            get
            {
                if (_userRepository == null)
                {
                    _userRepository = DependencyUtils.Resolve<IUserRepository>();
                }
                return _userRepository;
            }
        }

        /*
        * General user related methods
        */
        void IUserService.UserRegistrationFinished()
        {
            // Marking the user as registered before UpdateLoggedOutStatus matters: that method
            // derives the anonymous flag from HasRegisteredUser, so with it true a login clears
            // the guest state.
            AppSettingService.HasRegisteredUser = true;
            UpdateLoggedOutStatus(false);
            // reset synctime
            mRolesSyncedTime = 0;
            // The device registration task is not awaited, and neither is the analytics update
            // started on the thread pool below, so this method returns without waiting for either.
            DeviceRegistrationService.RegisterDeviceAsync(null);
            Task.Run(UpdateUserDataAnalyticsAsync);
        }

        void IUserService.SetAnonymousLoginState()
        {
            AppSettingService.IsLoggedInAnonymous = true;
        }

        private void UpdateVerifiedTime()
        {
            AppSettingService.LastVerifiedTime = DateTime.UtcNow.ToUnixTime();
        }

        private void UpdateLoggedOutStatus(bool loggedOut)
        {
            AppSettingService.IsLoggedOut = loggedOut;
            // Logging in and locking a registered user clear the anonymous flag; a logout that
            // leaves no registered user makes the user a guest, as the app's start does.
            AppSettingService.IsLoggedInAnonymous = loggedOut && !AppSettingService.HasRegisteredUser;

            if (!loggedOut)
            {
                UpdateVerifiedTime();
            }
        }

        /// <summary>
        /// Window, in seconds per ToUnixTime, after the last verification during which no pincode
        /// is asked. Example: verified at 1000, checked at 1300 gives 300, which is not greater
        /// than 300, so still valid; at 1301 it has expired.
        /// </summary>
        private long LogonExpiryTime = 5 * 60;
        private bool VerifiedTimeExceeded()
        {
            var currentTime = DateTime.UtcNow.ToUnixTime();

            // A LastVerifiedTime of 0, as left by ResetCache, always counts as expired.
            var result = AppSettingService.LastVerifiedTime == 0 || (currentTime - AppSettingService.LastVerifiedTime > LogonExpiryTime);
            return result;
        }


        private void UpdateRolesSyncedTime()
        {
            mRolesSyncedTime = DateTime.UtcNow.ToUnixTime();
        }

        /// <summary>
        /// Four hours in seconds (4 * 60 * 60 = 14400) between non-forced role syncs;
        /// mRolesSyncedTime lives only in memory, so after a restart it is 0 and the first
        /// SyncRolesAsync call fetches roles.
        /// </summary>
        const long RoleSyncingIntervalSeconds = 4 * 60 * 60;
        private long mRolesSyncedTime = 0;
        private bool RolesSyncedTimeExceeded()
        {
            lock (thisLock)
            {
                var currentTime = DateTime.UtcNow.ToUnixTime();
                var result = mRolesSyncedTime == 0 || (currentTime - mRolesSyncedTime > RoleSyncingIntervalSeconds);
                return result;
            }
        }

        /// <summary>
        /// Clears the registered and anonymous flags and zeroes both timestamps, so NeedsToLogon
        /// returns false until a user registers and the next SyncRolesAsync call fetches roles.
        /// IsLoggedOut is left as it was.
        /// </summary>
        public override void ResetCache()
        {
            AppSettingService.HasRegisteredUser = false;
            AppSettingService.LastVerifiedTime = 0;
            AppSettingService.IsLoggedInAnonymous = false;

            mRolesSyncedTime = 0;
        }

        public async override Task UpdateCacheAsync()
        {
            await UpdateRegisteredStatusAsync();
        }

        private async Task UpdateRegisteredStatusAsync()
        {
            // The registered flag is rebuilt from the stored user: a user counts only when it
            // exists and has a pincode.
            var user = await GetRegisteredUserAsync();
            AppSettingService.HasRegisteredUser = IsFullyRegisteredUser(user);
            await ResetAppIfUserCorruptAsync(user);
        }

        /// <summary>
        /// A user saved by RegisterUserAsync has no pincode until StorePincodeAsync stores one, so
        /// in between this returns false.
        /// </summary>
        private bool IsFullyRegisteredUser(User user)
        {
            return user != null && !String.IsNullOrEmpty(user.Pincode);
        }

        private async Task ResetAppIfUserCorruptAsync(User user)
        {
            // An existing user without a pincode is treated as corrupt and logged out without
            // keeping the first-time-on-home setting. This also matches a user just saved by
            // RegisterUserAsync if UpdateRegisteredStatusAsync runs before a pincode is stored.
            if (user != null && String.IsNullOrEmpty(user.Pincode))
            {
                // have encountered that server sent session-ended message
                // and have really reset state of app before
                // so ended-up in a state that user is deleted but AppSettings.HasRegisteredUser remained true
                // as a result user was ending up on logon screen without their login credentials..
                await LogoutAsync(false);
            }
        }

        public async Task<User> GetRegisteredUserAsync()
        {
            return await UserRepository.GetUserAsync();
        }

        /// <summary>
        /// Reads the cached flag from app settings, not the repository; UpdateCacheAsync,
        /// LoginAsync and the pincode helpers keep it in step.
        /// </summary>
        public bool HasFullyRegisteredUser()
        {
            return AppSettingService.HasRegisteredUser;
        }

        public bool IsLoggedInAnonymous()
        {
            return AppSettingService.IsLoggedInAnonymous;
        }

        async Task<ServiceStatus> IUserService.RegisterUserAsync(string username, string password)
        {
            // quick check for no-input
            if (String.IsNullOrEmpty(username) || String.IsNullOrEmpty(password))
            {
                // Empty input never reaches the server and is reported like a rejected login.
                return ServiceStatus.WrongCredentials;
            }

            // disableRegisterDevice keeps this call from registering the device;
            // UserRegistrationFinished calls RegisterDeviceAsync itself.
            var request = new LoginRequest
            {
                username = username,
                password = password,
                appUUID = EnvironmentService.AppUuid,
                deviceUUID = DeviceInfoService.DeviceId,
                lang = LanguageService.CurrentLanguageCode(),
                disableRegisterDevice = true
            };

            var result = await MobileApiService.ExecutePostAsync<LoginResponse>(LoginResource, request);
            if (result.Status == ServiceStatus.Success)
            {
                var user = new User();
                user.Token = result.Data.token;
                user.Username = username;
                user.AccountIdentifier = result.Data.accountIdentifier;
                user.TalentIdentifier = result.Data.talentIdentifier;
                // A user counts as planned when the response carries any non-empty iplan account
                // type; the value itself is not stored here.
                user.IsPlanned = !String.IsNullOrEmpty(result.Data.iplanAccountType);
                user.IsContact = result.Data.isContact;
                user.IsEmployee = result.Data.isEmployee;
                user.IsGo = result.Data.isStudent;
                
                user.HasHealth = HasRole(result.Data.userRoles, UserRoleType.Health);
                user.HasAdministrative = HasRole(result.Data.userRoles, UserRoleType.Administrative);
                user.HasExtraShifts = HasRole(result.Data.userRoles, UserRoleType.ExtraShifts);
                user.HasExternalPayroll = HasRole(result.Data.userRoles, UserRoleType.ExternalPayroll);

                // Only the four known user type names are copied; names mapped to
                // UserTypeName.Unknown fall through the switch, and a repeated name keeps its last
                // value.
                var userTypes = MapUserTypes(result.Data.userTypes);
                foreach (var userType in userTypes)
                {
                    switch (userType.Name)
                    {
                        case UserTypeName.AccountType:
                            user.AccountType = userType.Value;
                            break;
                        case UserTypeName.Iplan:
                            user.IplanType = userType.Value;
                            break;
                        case UserTypeName.Employee:
                            user.EmployeeType = userType.Value;
                            break;
                        case UserTypeName.Working:
                            user.Working = userType.Value;
                            break;
                    }
                }

                // The stored user has a token but no pincode yet, and HasRegisteredUser is not set
                // here; UserRegistrationFinished sets it.
                await UserRepository.InsertAsync(user);
                // Counting the fresh login response as a role sync means the next non-forced
                // SyncRolesAsync waits the full four-hour interval.
                UpdateRolesSyncedTime();

                // The profile load gets no-op callbacks, so its success or failure does not change
                // this method's result.
                await this.UserProfileService.LoadUserProfileAsync((r) => Task.CompletedTask, (s) => Task.CompletedTask);

                AppSettingService.IsLoggedInAnonymous = false;

                var accountService = DependencyUtils.Resolve<IAccountService>();
                accountService.ResetSessionData();
            }
            // The server status is passed through unchanged; only Success stores a user, any other
            // status leaves the repository untouched.
            return result.Status;
        }

        /// <summary>
        /// Matches the enum value's description string against the server's role list; a missing
        /// roles object means no role.
        /// </summary>
        private bool HasRole(UserRolesJson userRoles, UserRoleType userRoleType)
        {
            if (userRoles == null) return false;

            return userRoles.roles.Contains(userRoleType.GetDescriptionFromEnumValue());
        }

        /// <summary>
        /// Sends the logout with no body. InvalidToken is handled like Success, so local data is
        /// cleared even when the server no longer knows the session.
        /// </summary>
        async Task IUserService.UnregisterUserAsync(Func<Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var result = await MobileApiService.ExecutePostAsync<LogoutResponse>(LogoutResource, null);
            if (result.Status == ServiceStatus.Success || result.Status == ServiceStatus.InvalidToken)
            {
                //when invalid token (already logged out) clear out user data as well
                var accountService = DependencyUtils.Resolve<IAccountService>();
                accountService.ResetSessionData();
                // Passing true keeps the first-time-on-home value across the app reset.
                await LogoutAsync(true);
                await onSuccess();
            }
            else
            {
                await onFailure(result.Status);
            }
        }

        /// <summary>
        /// Resets app state through AppManager, marks the user logged out and refreshes version
        /// history. The first-time-on-home value is read before the reset so it can be written back
        /// afterwards when rememberLanguageSetting is true.
        /// </summary>
        public async Task LogoutAsync(bool rememberLanguageSetting)
        {
            var firstTimeOnHome = await this.UserSettingService.GetFirstTimeOnHome();

            await AppManager.Reinitialize();
            // Runs after Reinitialize, so the anonymous flag is derived from whatever
            // HasRegisteredUser holds after the reset.
            UpdateLoggedOutStatus(true);

            // resync versions to apply backwards locks after user state is changed
            await this.VersionHistoryService.UpdateVersionHistoryAsync();

            if (rememberLanguageSetting)
            {
                await this.UserSettingService.RegisterFirstTimeOnHome(firstTimeOnHome);
            }
        }

        /*
         * Pincode log-on related methods
         */

        bool IUserService.IsValidPincode(string pincode)
        {
            if (String.IsNullOrEmpty(pincode))
            {
                return false;
            }
            // Exactly four digits: "0123" passes, "12a4" and "12345" do not.
            return pincode.Length == 4 && StringUtils.IsDigitsOnly(pincode);
        }

        /// <summary>
        /// Checks the block before the comparison, so once blocked even the right pincode returns
        /// PincodeBlocked. A correct entry resets the retry data; a wrong one increments it.
        /// </summary>
        private async Task<PincodeVerifyStatus> VerifyPincodeAsync(string pincode)
        {
            var user = await GetRegisteredUserAsync();
            if (user == null || String.IsNullOrEmpty(pincode) || String.IsNullOrEmpty(user.Pincode))
            {
                // we should never proceed to this code 
                // if user has not registered or has registered without pincode
                return PincodeVerifyStatus.PincodeInvalid;
            }

            // Example: a stored count of 3 returns PincodeBlocked before the pincode is compared.
            var countBlocked = user.PincodeRetryCount.ParseInt() >= MaximumPincodeRetryCount;
            if (countBlocked)
            {
                return PincodeVerifyStatus.PincodeBlocked;
            }

            if (user.Pincode.Equals(pincode))
            {
                await ResetPincodeDataAsync();
                return PincodeVerifyStatus.PincodeValid;
            }
            else
            {
                var result = await IncrementPincodeRetryCountAsync();
                // Example: a stored count of 2 plus a wrong entry becomes 3, equal to the maximum,
                // so this attempt already reports PincodeBlocked; from 0 it becomes 1 and reports
                // PincodeInvalid.
                var nowBlocked = result.PincodeRetryCount.ParseInt() == MaximumPincodeRetryCount;

                return nowBlocked ? PincodeVerifyStatus.PincodeBlocked : PincodeVerifyStatus.PincodeInvalid;
            }
        }

        public async Task<bool> IsPincodeBlocked()
        {
            var user = await GetRegisteredUserAsync();
            return user != null && user.PincodeRetryCount.ParseInt() >= MaximumPincodeRetryCount;
        }

        /// <summary>
        /// Completes the login only for PincodeValid; invalid and blocked results are returned
        /// without touching the logged-out state.
        /// </summary>
        async Task<PincodeVerifyStatus> IUserService.LoginAsync(string pincode)
        {
            var status = await VerifyPincodeAsync(pincode);
            if (status == PincodeVerifyStatus.PincodeValid)
            {
                await LoginAsync();
            }
            return status;
        }

        /// <summary>
        /// Login without a pincode check. Retry data is reset only when not blocked, so a blocked
        /// count survives.
        /// </summary>
        public async Task LoginAsync()
        {
            if (await IsPincodeBlocked() == false)
            {
                await ResetPincodeDataAsync();
            }
            // Set after ResetPincodeDataAsync, which recomputes the flag from the repository, and
            // before UpdateRegistrationAndRoles, because SyncRolesAsync returns at once unless
            // this flag is true.
            AppSettingService.HasRegisteredUser = true;
            UpdateRegistrationAndRoles();
            UpdateLoggedOutStatus(false);

            await OnboardingService.Sync();
        }

        /// <summary>
        /// Both calls start background tasks that are not awaited; their continuations run only
        /// when a task faults and then just log the exception message.
        /// </summary>
        private void UpdateRegistrationAndRoles()
        {
            // Device registration is refreshed only when the push plugin already holds a token.
            if (!String.IsNullOrEmpty(CrossPushNotification.Current.Token))
            {
                this.DeviceRegistrationService.RegisterDeviceAsync(CrossPushNotification.Current.Token)
                    .ContinueWith(t => LogTrace.TaggedTrace("Error occurred during updating device registration in background", t.Exception == null ? string.Empty : t.Exception.Message), TaskContinuationOptions.OnlyOnFaulted);
            }

            // Forced, so roles are fetched regardless of the four-hour interval.
            SyncRolesAsync(true)
                .ContinueWith(t => LogTrace.TaggedTrace("Error occurred during syncing roles in background", t.Exception == null ? string.Empty : t.Exception.Message), TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Saving a pincode is what makes a stored user fully registered; it also marks the user
        /// logged in and refreshes the verified time.
        /// </summary>
        async Task IUserService.StorePincodeAsync(string pincode)
        {
            await UserRepository.StorePincodeAsync(pincode);
            UpdateLoggedOutStatus(false);
        }

        /*
         * Unsupervised log-off methods
         */

        async Task IUserService.LogoutAsync()
        {
            // As in LoginAsync, a blocked retry count is kept rather than reset.
            if (await IsPincodeBlocked() == false)
            {
                await ResetPincodeDataAsync();
            }
            UpdateLoggedOutStatus(true);
        }

        public void SetLoggedOut()
        {
            UpdateLoggedOutStatus(true);
        }

        bool IUserService.NeedsToLogon()
        {
            // Needs a fully registered user plus either an explicit logout or an expired
            // verification window. Guests and users without a pincode never get a logon prompt
            // from here.
            var result = HasFullyRegisteredUser() && (AppSettingService.IsLoggedOut || VerifiedTimeExceeded());
            return result;
        }

        void IUserService.UpdateLastVerifiedTime()
        {
            this.UpdateVerifiedTime();
        }

        /*
         * RolesSynced methods
         */

        public async Task SyncRolesAsync(bool forceSync)
        {
            if (!HasFullyRegisteredUser())
            {
                return;
            }

            if (forceSync || RolesSyncedTimeExceeded())
            {
                // The timestamp is set before the request, so a failed fetch still waits out the
                // interval unless the next call forces a sync.
                UpdateRolesSyncedTime();

                Func<RoleInformation, Task> syncSuccess = async (RoleInformation roleInformation) =>
                {
                    try
                    {
                        // The repository reports whether anything changed; the follow-up work
                        // below runs only on a change.
                        var rolesAreChanged = await UserRepository.UpdateRoleInformationAsync(roleInformation);
                        if (rolesAreChanged)
                        {
                            // only update analytics if roles have changed
                            await UpdateUserDataAnalyticsAsync();
                            await GoRegistrationService.Sync();
                            RaiseRoleSetChanged(roleInformation);
                        }
                    }
                    catch (Exception e)
                    {
                        LogTrace.TaggedTrace(LogTag, "Failed to sync the user his roles: exception occurred while storing the update to the repository.", e);
                    }
                };
                Func<ServiceStatus, Task> syncFailed = (status) =>
                {
                    LogTrace.TaggedTrace(LogTag, "Failed to sync the user his roles: could not fetch the new roles, returned status " + status);

                    return Task.CompletedTask;
                };
                await GetLatestUserRightsAsync(syncSuccess, syncFailed);
            }
        }

        /// <summary>
        /// Sets user-level custom dimensions from the stored user. With no user, fixed "none"
        /// values and false flags are sent so earlier values are overwritten.
        /// </summary>
        public async Task UpdateUserDataAnalyticsAsync()
        {
            var user = await UserRepository.GetUserAsync();
            string talentIdentifier;
            string goUserValue;
            string accountType;
            string iplanType;
            string employeeType;
            string working;
            string extrashifts;
            string accountId;

            if (user == null)
            {
                goUserValue = false.ToAnalytics();
                accountType = string.Empty;
                iplanType = "useriplantype.none";
                employeeType = "useremployeetype.none";
                working = "userworking.none";
                extrashifts = false.ToAnalytics();
                accountId = string.Empty;
                talentIdentifier = string.Empty;
            }
            else
            {
                talentIdentifier = user.TalentIdentifier;
                goUserValue = user.IsGo.ToAnalytics();
                accountType = user.AccountType;
                iplanType = user.IplanType;
                employeeType = user.EmployeeType;
                working = user.Working;
                // Three-way value: users without an iplan get the no-iplan value, others true or
                // false depending on the extra shifts role.
                extrashifts = user.IsPlanned ? (user.HasExtraShifts ? AnalyticsEvents.value_true : AnalyticsEvents.value_false) : AnalyticsEvents.value_no_i_plan;
                accountId = user.AccountIdentifier;
            }

            // Every value is lower-cased and null becomes an empty string, so each dimension key
            // is always present.
            var dimensions = new Dictionary<string, string>(){
                {AnalyticsEvents.cd_user_empl_type, employeeType?.ToLower() ?? string.Empty},
                {AnalyticsEvents.cd_user_empl_work_status, working?.ToLower() ?? string.Empty},
                {AnalyticsEvents.cd_user_empl_i_plan, iplanType?.ToLower() ?? string.Empty},
                {AnalyticsEvents.cd_user_empl_go_type, goUserValue?.ToLower() ?? string.Empty},
                {AnalyticsEvents.cd_user_empl_extra_shifts, extrashifts?.ToLower() ?? string.Empty},
                {AnalyticsEvents.cd_user_account_id, accountId?.ToLower() ?? string.Empty},
                {AnalyticsEvents.cd_user_talent_id, talentIdentifier?.ToLower() ?? string.Empty},
                {AnalyticsEvents.cd_user_type, accountType?.ToLower() ?? string.Empty}
            };

            this.AnalyticsService.SetUserLevelCustomDimensions(dimensions);
        }

        /// <summary>
        /// Builds a RoleInformation from the account-rights response and hands it to onSuccess, or
        /// passes the non-success status to onFailure.
        /// </summary>
        private async Task GetLatestUserRightsAsync(Func<RoleInformation, Task> onSuccess, Func<ServiceStatus, Task> onFailure)
        {
            var result = await MobileApiService.ExecuteGetAsync<GetAccountRightsResponse>(AccountRightsResource, null);
            if (result.Status == ServiceStatus.Success)
            {
                RoleInformation role = new RoleInformation();

                role.IplanAccountType = result.Data.iplanAccountType;
                role.IsContact = result.Data.isContact;
                role.IsEmployee = result.Data.isEmployee;
                role.IsGo = result.Data.isStudent;
                role.TalentIdentifier = result.Data.talentIdentifier;

                role.HasHealth = HasRole(result.Data.userRoles, UserRoleType.Health);
                role.HasAdministrative = HasRole(result.Data.userRoles, UserRoleType.Administrative);
                role.HasExtraShifts = HasRole(result.Data.userRoles, UserRoleType.ExtraShifts);
                role.HasExternalPayroll = HasRole(result.Data.userRoles, UserRoleType.ExternalPayroll);
                // Unlike registration, the role refresh also reads DORVIMEX, so HasDORVIMEX is only filled
                // after a role sync.
                role.HasDORVIMEX = HasRole(result.Data.userRoles, UserRoleType.DORVIMEX);

                var userTypes = MapUserTypes(result.Data.userTypes);
                if(userTypes != null)
                {
                    foreach (var userType in userTypes)
                    {
                        switch (userType.Name)
                        {
                            case UserTypeName.AccountType:
                                role.AccountType = userType.Value;
                                break;
                            case UserTypeName.Iplan:
                                role.IplanType = userType.Value;
                                break;
                            case UserTypeName.Employee:
                                role.EmployeeType = userType.Value;
                                break;
                            case UserTypeName.Working:
                                role.Working = userType.Value;
                                break;
                        }
                    }
                }

                await onSuccess(role);
            }
            else
            {
                await onFailure(result.Status);
            }
        }

        /// <summary>
        /// Converts the response's user types, mapping unrecognised names to UserTypeName.Unknown.
        /// The input list is enumerated directly, and an empty list gives an empty result.
        /// </summary>
        private List<UserType> MapUserTypes(List<UserTypeJson> userTypeJsons)
        {
            List<UserType> userTypes = new List<UserType>();
            foreach (var userType in userTypeJsons)
            {
                var userTypeEntity = new UserType();
                userTypeEntity.Name = userType.name.ToEnumFromDescription<UserTypeName>(UserTypeName.Unknown);
                userTypeEntity.Value = userType.value;
                userTypes.Add(userTypeEntity);
            }

            return userTypes;
        }

        /// <summary>
        /// Notifies in two ways: the plain event carries no role data, while the messenger message
        /// carries the new RoleInformation.
        /// </summary>
        private void RaiseRoleSetChanged(RoleInformation roleInfo)
        {
            // Handlers run on the thread that finished the role sync, which may be a background
            // thread.
            OnRoleSetChanged?.Invoke(this, new EventArgs());

            // The messenger is resolved on each call, and no message is published when it resolves
            // to null.
            var messenger = DependencyUtils.Resolve<IMvxMessenger>();
            messenger?.Publish(new MvxUserRolesUpdatedMessage(this, roleInfo));
        }

        public event EventHandler OnRoleSetChanged;

        /// <summary>
        /// Refreshes the verified time on a failed attempt too, then recomputes the registered
        /// flag, which may log out a user found without a pincode.
        /// </summary>
        private async Task<User> IncrementPincodeRetryCountAsync()
        {
            var user = await UserRepository.IncrementPincodeRetryCountAsync();

            UpdateVerifiedTime();
            await UpdateRegisteredStatusAsync();

            return user;
        }

        /// <summary>
        /// Same follow-up as the increment: the verified time is refreshed and the registered flag
        /// recomputed from the repository.
        /// </summary>
        private async Task ResetPincodeDataAsync()
        {
            await UserRepository.ResetPincodeDataAsync();

            UpdateVerifiedTime();
            await UpdateRegisteredStatusAsync();
        }

        /// <summary>
        /// Returns false only when the profile call fails with a status other than InvalidToken. No
        /// registered user, a complete user and an invalid token all return true.
        /// </summary>
        public async Task<bool> Sync()
        {
            var synced = true;
            if (!HasFullyRegisteredUser())
            {
                return synced;
            }

            // initial startup does not have valid user yet because we do not have a username (only a token and an optional port)
            // when there is a valid user, we want to at least save the username to the database
            // startup syncs user.profile at least every 24 hours, so we can keep track of username/emailaddress changes

            var user = await UserRepository.GetUserAsync();
            
            // The profile is fetched only when the username or account identifier is missing; a
            // complete user costs no request here.
            if (user != null && (String.IsNullOrEmpty(user.Username) || String.IsNullOrEmpty(user.AccountIdentifier)))
            {
                var result = await MobileApiService.ExecuteGetAsync<ProfileResponse>(GetProfileResource, null);
                
                if (result.Status == ServiceStatus.Success)
                {
                    user.Username = result.Data.profile.username;
                    user.AccountIdentifier = result.Data.profile.accountIdentifier;
                    await UserRepository.UpdateAsync(user);
                }
                else if (result.Status == ServiceStatus.InvalidToken)
                {
                    // Prevent calling the WebService each time the BackgroundService is running
                    DependencyUtils.Resolve<IBackgroundServiceControlService>()?.StopBackgroundService();
                    synced = true;
                }
                else
                {
                    LogTrace.TaggedTrace(LogTag, $"call failed {result.Status}");
                    synced = false;
                }
            }

            // periodically sync the roles
            await SyncRolesAsync(false);
            return synced;
        }

        /// <summary>
        /// Every list starts with All; without a stored user it adds Anonymous and stops. Example:
        /// a contact with the health role gives All, LoggedIn, Contact, Health.
        /// </summary>
        public async Task<List<UserRole>> GetCurrentUserRolesAsync()
        {
            var user = await GetRegisteredUserAsync();
            // all users get the General role (the News)
            var result = new List<UserRole>() {
                UserRole.All
            };
            if (user == null)
            {
                result.Add(UserRole.Anonymous);
                return result;
            }

            result.Add(UserRole.LoggedIn);
            if (user.IsContact)
            {
                result.Add(UserRole.Contact);
            }
            if (user.IsPlanned)
            {
                result.Add(UserRole.Iplan);
            }
            if (user.IsEmployee)
            {
                result.Add(UserRole.Employee);
            }
            // The Go role also needs Go jobs enabled in the environment; the stored flag alone is
            // not enough.
            if (user.IsGo && this.EnvironmentService.GoJobsEnabled)
            {
                result.Add(UserRole.Go);
            }
            if (user.HasHealth)
            {
                result.Add(UserRole.Health);
            }

            if (user.HasAdministrative)
            {
                result.Add(UserRole.Administrative);
            }
            if (user.HasExtraShifts)
            {
                result.Add(UserRole.ExtraShifts);
            }
            // HasDORVIMEX is only set by a role sync, so right after registration this role is not
            // added.
            if (user.HasDORVIMEX)
            {
                result.Add(UserRole.DORVIMEX);
            }
            if (user.HasExternalPayroll)
            {
                result.Add(UserRole.ExternalPayroll);
            }
            return result;
        }
    }
}
