/*
 * Registers this device's push token with the backend and keeps the registration state in user
 * settings, so repeated calls skip the request when nothing has changed. RegisterDeviceAsync
 * resolves a token and asks ShouldReregister whether a request is needed. If so, it posts a
 * RegisterDeviceRequest and stores the token, language and outcome through SaveDeviceRegistration.
 * Registration to the logged-in user is stored as a Unix timestamp that counts for
 * DeviceRegistrationSyncIntervalInSeconds, and writing false stores a time just past that window.
 * Sync lets the push sync machinery run the same flow using the stored token.
 */
using MvvmCross;
using MvvmCross.IoC;
using Plugin.PushNotification;
using System;
using System.Threading.Tasks;
using MileFen.Core.Extensions;
using MeltaVo.Core.Code.Common.Services.AppSettings;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Syncing;
using MeltaVo.Core.Code.Common.Syncing.Interfaces;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Requests;
using MeltaVo.Core.Services.Rest.Responses;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Services.Impl
{
    using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;
    using IAppSettingService = MeltaVo.Core.Code.Common.Services.AppSettings.IAppSettingService;
    public class DeviceRegistrationService : IDeviceRegistrationService, IPushSyncable
    {
        private const string RegisterDeviceResource = "notification/register";
        /// <summary>
        /// The window after a successful registration during which a logged-in user's registration
        /// counts as current; once it passes, ShouldReregister forces a new request.
        /// </summary>
        private const int DeviceRegistrationSyncIntervalInSeconds = SyncTimes.SecondsIn24Hours;

        [MvxInject]
        public IUserSettingService UserSettingService { get; set; }
        [MvxInject]
        public IDeviceInfoService DeviceInfoService { get; set; }
        [MvxInject]
        public IMobileApiService MobileApiService { get; set; }
        [MvxInject]
        public IAppSettingService AppSettingService { get; set; }
        [MvxInject]
        public ILanguageService LanguageService { get; set; }

        /// <summary>
        /// Passes null so the stored or plugin token is used. It returns true even when
        /// registration was skipped or rejected by the server, while exceptions propagate.
        /// </summary>
        public async Task<bool> Sync()
        {
            await RegisterDeviceAsync(null);
            return true;
        }

        public async Task RegisterDeviceAsync(string registrationIdentifierInput)
        {
            // Token precedence: the argument if non-empty, then the stored RegistrationIdentifier,
            // then the push plugin's current token below.
            var registrationIdentifier = await GetValueFromLocalStorageIfNull(UserSettings.RegistrationIdentifier, registrationIdentifierInput);

            if (string.IsNullOrEmpty(registrationIdentifier))
            {
                registrationIdentifier = CrossPushNotification.Current.Token;
            }

            // Falls back to a directly constructed LanguageService when injection did not set the
            // property.
            if (this.LanguageService == null)
                this.LanguageService = new LanguageService();

            // A null token at this point makes ShouldReregister return false, so nothing is sent
            // or saved.
            var shouldReregister = await ShouldReregister(registrationIdentifier);
            if (!shouldReregister)
            {
                return;
            }

            var languageCode = this.LanguageService.CurrentLanguageCode();

            var protocol = PushProtocol.ByPlatform(DeviceInfoService.Platform);
            var pushProtocol = protocol.Name.ToLowerInvariant();
            var request = new RegisterDeviceRequest
            {
                protocol = pushProtocol,
                registrationId = registrationIdentifier,
                model = DeviceInfoService.PhoneModel,
                device = DeviceInfoService.PhoneDevice,
                platform = DeviceInfoService.Platform,
                osVersion = DeviceInfoService.OsVersion,
                lang = languageCode
            };

            // Read before the request so the saved flag reflects whether a user was registered
            // when the call was made. With no user, a successful registration still stores the
            // logged-in timestamp as expired.
            var hasRegisteredUser = AppSettingService.HasRegisteredUser;
            var result = await MobileApiService.ExecutePostAsync<RegisterDeviceResponse>(RegisterDeviceResource, request);

            if (result.Status == ServiceStatus.Success)
            {
                await SaveDeviceRegistration(registrationIdentifier, languageCode, true, hasRegisteredUser);

                LogTrace.TaggedTrace(nameof(DeviceRegistrationService) + ":RegisterDeviceAsync:Success", "hasRegisteredUser: " + hasRegisteredUser + " : " + registrationIdentifier);
            }
            else
            {
                // Saving IsDeviceRegistered as false means the next call with a non-null token
                // always re-registers, even if the token is the same.
                await SaveDeviceRegistration(registrationIdentifier, languageCode, false, false);
                LogTrace.TaggedTrace(nameof(DeviceRegistrationService) + ":RegisterDeviceAsync:Failure", $"deviceToken is {registrationIdentifier} error code {result.Status}");
            }
        }

        /// <summary>
        /// Expires only the logged-in-user timestamp. The token and IsDeviceRegistered stay, so the
        /// next call re-registers only if a user is logged in.
        /// </summary>
        async Task IDeviceRegistrationService.ResetAsync()
        {
            await SaveDeviceRegisteredToLoggedInUser(false);
        }

        private async Task<string> GetValueFromLocalStorageIfNull(UserSettings userSetting, string currentValue)
        {
            return !string.IsNullOrEmpty(currentValue)
                ? currentValue
                : await UserSettingService.GetAsync(userSetting);
        }

        /// <summary>
        /// Worked cases: a logged-in user whose timestamp is older than the interval gets true even
        /// when the stored token matches. With no logged-in user, a stored "True" and an identical
        /// token give false. Only null is rejected up front, so an empty token proceeds.
        /// </summary>
        private async Task<bool> ShouldReregister(string registrationIdentifier)
        {
            if (registrationIdentifier == null) return false;

            var currentId = await this.UserSettingService.GetAsync(UserSettings.RegistrationIdentifier);
            var isDeviceRegistered = await this.UserSettingService.GetAsync(UserSettings.IsDeviceRegistered);

            var hasLoggedInUser = AppSettingService.HasRegisteredUser;

            if (hasLoggedInUser && !await IsDeviceRegisteredToLoggedInUser())
            {
                return true;
            }

            // bool.ToString() yields "True", the same text SaveDeviceRegistration writes, so this
            // exact string comparison matches.
            if (isDeviceRegistered == true.ToString() && currentId == registrationIdentifier)
            {
                return false;
            }

            return true;
        }

        private async Task SaveDeviceRegistration(string registrationIdentifier, string languageCode, bool isDeviceRegistered, bool isDeviceRegisteredToLoggedInUser)
        {
            await UserSettingService.SetAsync(UserSettings.RegistrationIdentifier, registrationIdentifier);
            await UserSettingService.SetAsync(UserSettings.LanguageCode, languageCode);
            await UserSettingService.SetAsync(UserSettings.IsDeviceRegistered, isDeviceRegistered.ToString());
            await SaveDeviceRegisteredToLoggedInUser(isDeviceRegisteredToLoggedInUser);
        }

        private async Task<bool> IsDeviceRegisteredToLoggedInUser()
        {
            var isDeviceRegisteredToLoggedInUser = await UserSettingService.GetAsync(UserSettings.IsDeviceRegisteredToLoggedInUser);
            // The setting holds the Unix time written by SaveDeviceRegisteredToLoggedInUser. The
            // result is true only while less than DeviceRegistrationSyncIntervalInSeconds have
            // elapsed since that time.
            var lastSyncUnixTime = NumberUtils.ParseLong(isDeviceRegisteredToLoggedInUser);

            var sinceLastSyncInSeconds = (DateTime.UtcNow - lastSyncUnixTime.FromUnixTime()).TotalSeconds;
            var result = sinceLastSyncInSeconds < DeviceRegistrationSyncIntervalInSeconds;

            return result;
        }

        private async Task SaveDeviceRegisteredToLoggedInUser(bool value)
        {
            // False is encoded as a time one second older than the window, so
            // IsDeviceRegisteredToLoggedInUser sees at least the interval plus one second elapsed
            // and reports false at once.
            var lastSyncTime = value ? DateTime.UtcNow : DateTime.UtcNow.AddSeconds(-(DeviceRegistrationSyncIntervalInSeconds + 1));
            await UserSettingService.SetAsync(UserSettings.IsDeviceRegisteredToLoggedInUser, lastSyncTime.ToUnixTime().ToString());
        }
    }
}
