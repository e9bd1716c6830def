using System.Globalization;
using MeltaVo.Core.Model.Entities;
using MeltaVo.Core.Model.UserSettings;
using MeltaVo.Core.Repositories;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Services.Impl
{
    /// <summary>
    /// Reads and writes the device settings through the UserSetting repository. Values are text:
    /// booleans as bool.ToString() ("True"/"False"), numbers as invariant text. A logout wipes the
    /// table, so every setting falls back to its default afterwards.
    /// </summary>
    public class UserSettingService : IUserSettingService
    {
        /// <summary>
        /// Weeks of schedule shown when the user has not chosen (the choices are 1, 2, 4 and 6).
        /// </summary>
        public const int DefaultNumberOfScheduleWeeks = 2;

        private const string FirstTimeOnHomeKey = "FirstTimeOnHome";
        private const string VisitedInboxTutorialKey = "VisitedInboxTutorial";
        private const string VisitedShiftsTutorialKey = "VisitedShiftsTutorial";
        private const string VisitedNetworkKey = "VisitedNetwork";

        private static readonly Dictionary<NotificationSettingsMessageType, UserSettings> NotificationKeys = new Dictionary<NotificationSettingsMessageType, UserSettings>
        {
            { NotificationSettingsMessageType.PaymentMessage, UserSettings.FinanceNotifications },
            { NotificationSettingsMessageType.CallUpNotification, UserSettings.PlanningNotificationsCallUpNotification },
            { NotificationSettingsMessageType.AvailabilityApproved, UserSettings.PlanningNotificationsAvailabilityApproved },
            { NotificationSettingsMessageType.AvailabilityRejected, UserSettings.PlanningNotificationsAvailabilityDeclined },
            { NotificationSettingsMessageType.ExtraShiftsAvailable, UserSettings.PlanningNotificationsExtraShiftsAvailable },
            { NotificationSettingsMessageType.GoJobsAvailable, UserSettings.GoNotificationsJobsAvailable },
            { NotificationSettingsMessageType.GoLastMinuteJobAvailable, UserSettings.GoNotificationsLastMinuteJob },
            { NotificationSettingsMessageType.GoJobRequestApproved, UserSettings.GoNotificationsRequestApproved },
            { NotificationSettingsMessageType.GoJobRequestRejected, UserSettings.GoNotificationsRequestRejected },
        };

        private readonly IUserSettingRepository _userSettingRepository;

        public UserSettingService(IUserSettingRepository userSettingRepository)
        {
            _userSettingRepository = userSettingRepository;
        }

        public Task SetAsync(UserSettings key, string value)
        {
            return SetAsync(key.ToString(), value);
        }

        public Task<string> GetAsync(UserSettings key)
        {
            return GetAsync(key.ToString());
        }

        public async Task<bool> GetSettingForTouchId()
        {
            return BooleanUtils.ParseBool(await GetAsync(UserSettings.TouchIDEnabled));
        }

        public async Task<bool> GetSettingForHasActiveOnboarding()
        {
            return BooleanUtils.ParseBool(await GetAsync(UserSettings.HasActiveOnboardingSyncingFlag));
        }

        public async Task<int> GetNumberOfScheduleWeeksAsync()
        {
            var value = await GetAsync(UserSettings.NumberOfScheduleWeeks);
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var weeks) && weeks > 0
                ? weeks
                : DefaultNumberOfScheduleWeeks;
        }

        /// <summary>
        /// A notification setting that was never stored counts as on.
        /// </summary>
        public async Task<NotificationSettingsModel> GetSettingsForNotifications()
        {
            var model = new NotificationSettingsModel
            {
                AllNotifications = await GetBoolAsync(UserSettings.AllNotifications, true),
                AllNotificationsDay = await GetBoolAsync(UserSettings.AllNotificationsDay, true),
                AllNotificationsEvening = await GetBoolAsync(UserSettings.AllNotificationsEvening, true),
                AllNotificationsNight = await GetBoolAsync(UserSettings.AllNotificationsNight, true),
            };

            foreach (var notificationKey in NotificationKeys)
            {
                model.MessageTypeNotifications[notificationKey.Key] = await GetBoolAsync(notificationKey.Value, true);
            }

            return model;
        }

        public async Task<NewVersionAvailableSettingsModel> GetSettingsForNewVersionAvailable()
        {
            double.TryParse(await GetAsync(UserSettings.LastTimeSinceUpdateApp), NumberStyles.Float, CultureInfo.InvariantCulture, out var lastTimeSinceUpdateApp);
            return new NewVersionAvailableSettingsModel
            {
                NewVersionAvailable = BooleanUtils.ParseBool(await GetAsync(UserSettings.NewVersionAvailable)),
                VersionAvailableCheckVersion = await GetAsync(UserSettings.VersionAvailableCheckVersion),
                LastTimeSinceUpdateApp = lastTimeSinceUpdateApp
            };
        }

        /// <summary>
        /// True until <see cref="RegisterFirstTimeOnHome"/> stores false.
        /// </summary>
        public async Task<bool> GetFirstTimeOnHome()
        {
            var value = await GetAsync(FirstTimeOnHomeKey);
            return string.IsNullOrEmpty(value) || BooleanUtils.ParseBool(value);
        }

        public Task RegisterFirstTimeOnHome(bool firstTimeOnHome)
        {
            return SetAsync(FirstTimeOnHomeKey, firstTimeOnHome.ToString());
        }

        public async Task<bool> GetVisitedInboxTutorial()
        {
            return BooleanUtils.ParseBool(await GetAsync(VisitedInboxTutorialKey));
        }

        public Task RegisterVisitedInboxTutorial(bool visited)
        {
            return SetAsync(VisitedInboxTutorialKey, visited.ToString());
        }

        public async Task<bool> GetVisitedShiftsTutorial()
        {
            return BooleanUtils.ParseBool(await GetAsync(VisitedShiftsTutorialKey));
        }

        public Task RegisterVisitedShiftsTutorial(bool visited)
        {
            return SetAsync(VisitedShiftsTutorialKey, visited.ToString());
        }

        public async Task<bool> GetVisitedNetworkBefore()
        {
            return BooleanUtils.ParseBool(await GetAsync(VisitedNetworkKey));
        }

        /// <summary>
        /// Marks the network page as visited; without <paramref name="force"/> only when no visit
        /// was stored yet.
        /// </summary>
        public async Task RegisterNetworkVisited(bool force)
        {
            if (force || string.IsNullOrEmpty(await GetAsync(VisitedNetworkKey)))
            {
                await SetAsync(VisitedNetworkKey, true.ToString());
            }
        }

        private async Task<bool> GetBoolAsync(UserSettings key, bool defaultValue)
        {
            var value = await GetAsync(key);
            return string.IsNullOrEmpty(value) ? defaultValue : BooleanUtils.ParseBool(value);
        }

        private Task SetAsync(string key, string value)
        {
            return _userSettingRepository.InsertAsync(new UserSetting { Key = key, Value = value });
        }

        private async Task<string> GetAsync(string key)
        {
            var setting = await _userSettingRepository.GetSettingAsync(key);
            return setting?.Value;
        }
    }
}
