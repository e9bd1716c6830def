/*
 * Decides whether to tell the user that a newer app version exists, using a cached server answer
 * and a "not now" timestamp kept in user settings. Sync asks the mobile API for availability for
 * this platform, but only while the app is in the foreground and when the cache does not already
 * report a new version for the running app version. It stores the flag together with the app
 * version it was checked under. NewVersionAvailableAsync returns true only when that flag holds
 * for the current version and the user has not snoozed within the last six hours.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Services.Navigation;
using MeltaVo.Core.Code.Common.Syncing.Interfaces;
using MeltaVo.Core.Model.UserSettings;
using MeltaVo.Core.Services.Rest;
using MeltaVo.Core.Services.Rest.Responses;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Services.Impl;
using IDeviceInfoService = MeltaVo.Core.Code.Common.Services.DeviceInfo.IDeviceInfoService;

public class VersionService : IPullSyncable, IVersionService
{
    private const string NewVersionAvailableResource = "general/newVersionAvailable";
    private const string platformParameter = "platform";
    /// <summary>
    /// Snooze window: after a snooze at hour T, NewVersionAvailableAsync returns false until hour
    /// T+6.
    /// </summary>
    private const double NotNowWaitTimeInHours = 6;

    [MvxInject]
    public IMobileApiService MobileApiService
    {
        get;
        set;
    }

    [MvxInject]
    public IDeviceInfoService DeviceInfoService
    {
        get;
        set;
    }

    [MvxInject]
    public IUserSettingService UserSettingService
    {
        get;
        set;
    }

    async Task<bool> IVersionService.NewVersionAvailableAsync()
    {
        NewVersionAvailableSettingsModel settings = await UserSettingService.GetSettingsForNewVersionAvailable();
        return UserWantsToWaitWithUpdate(settings) == false && NewVersionAvailable(settings);
    }

    async Task IVersionService.UserWantToWaitWithUpdate()
    {
        TimeSpan since1970 = CreateTimesSpanSince1970();
        // The snooze time is saved as text holding milliseconds since 1970, the same unit that
        // UserWantsToWaitWithUpdate reads back.
        await UserSettingService.SetAsync(UserSettings.LastTimeSinceUpdateApp, since1970.TotalMilliseconds.ToString());
    }

    private bool UserWantsToWaitWithUpdate(NewVersionAvailableSettingsModel settings)
    {
        TimeSpan since1970 = CreateTimesSpanSince1970();
        TimeSpan lastUpdateNotify = TimeSpan.FromMilliseconds(settings.LastTimeSinceUpdateApp);
        // Example: a snooze at 1000 h and now at 1004 h gives a 4 h gap, which is under 6 h, so
        // the user is still waiting.
        return (since1970 - lastUpdateNotify) < TimeSpan.FromHours(NotNowWaitTimeInHours);
    }

    private TimeSpan CreateTimesSpanSince1970()
    {
        // Uses local time, not UTC. Writing and checking the snooze both go through this method,
        // so the two values stay comparable.
        return DateTime.Now - new DateTime(1970, 1, 1);
    }

    private bool NewVersionAvailable(NewVersionAvailableSettingsModel settings)
    {
        // The flag counts only if it was stored under the running AppVersion. After the app is
        // updated, the stored version differs, so no update is reported until Sync refreshes the
        // flag.
        return DeviceInfoService.AppVersion.Equals(settings.VersionAvailableCheckVersion) && settings.NewVersionAvailable;
    }

    public async Task<bool> Sync()
    {
        ICustomNavigationService navigationService = DependencyUtils.Resolve<ICustomNavigationService>();

        // Requests are skipped in the background, and the sync still counts as successful.
        if (navigationService.IsAppInForeground == false)
        {
            return true;
        }

        bool synced = true;

        NewVersionAvailableSettingsModel settings = await UserSettingService.GetSettingsForNewVersionAvailable();

        // A positive cached answer for this version needs no further network check.
        if(NewVersionAvailable(settings))
        {
            return synced;
        }

        var parameters = new Dictionary<string, string>();
        parameters.Add(platformParameter, DeviceInfoService.Platform);
        DataServiceResult<NewVersionAvailableResponse> result = await MobileApiService.ExecuteGetAsync<NewVersionAvailableResponse>(NewVersionAvailableResource, parameters);

        if(result.Status == ServiceStatus.Success && result.Data != null)
        {
            await UserSettingService.SetAsync(UserSettings.NewVersionAvailable, result.Data.available.ToString());
            await UserSettingService.SetAsync(UserSettings.VersionAvailableCheckVersion, DeviceInfoService.AppVersion);
        }
        else if (result.Status == ServiceStatus.InvalidToken)
        {
            // An invalid token counts as synced, and nothing is stored.
            synced = true;
        }
        else
        {
            // Other failures report that sync failed and leave the earlier settings unchanged.
            synced = false;
        }

        return synced;
    }
}
