using MeltaVo.Core.Model.UserSettings;

namespace MeltaVo.Core.Services
{
    /// <summary>
    /// Settings kept on the device (SQLite UserSetting table), keyed by <see cref="UserSettings"/>.
    /// </summary>
    public interface IUserSettingService
    {
        Task SetAsync(UserSettings key, string value);

        Task<string> GetAsync(UserSettings key);

        Task<bool> GetSettingForTouchId();

        Task<bool> GetSettingForHasActiveOnboarding();

        Task<int> GetNumberOfScheduleWeeksAsync();

        Task<NotificationSettingsModel> GetSettingsForNotifications();

        Task<NewVersionAvailableSettingsModel> GetSettingsForNewVersionAvailable();

        Task<bool> GetFirstTimeOnHome();

        Task RegisterFirstTimeOnHome(bool firstTimeOnHome);

        Task<bool> GetVisitedInboxTutorial();

        Task RegisterVisitedInboxTutorial(bool visited);

        Task<bool> GetVisitedShiftsTutorial();

        Task RegisterVisitedShiftsTutorial(bool visited);

        Task<bool> GetVisitedNetworkBefore();

        Task RegisterNetworkVisited(bool force);
    }
}
