namespace MeltaVo.Core.Code.Common.Services.AppSettings;

using DeviceInfo;

/// <summary>
/// Stores login state and permission-request flags in platform preferences. On Android every read
/// and write goes through a named SharedPreferences file, on other platforms through the default
/// store, so a key written one way is not seen by the other.
/// </summary>
public class AppSettingService : IAppSettingService
{
    /// <summary>
    /// The default Android SharedPreferences name.
    /// https://developer.android.com/reference/android/content/Context#getSharedPreferences(java.lang.String,%20int)
    /// </summary>
    private const string _androidSharedPreferencesName = "SOLNERIAAppSettings";

    /// <summary>
    /// This represents if the app has registered a user, that has not logged out. 
    /// True here indicates the splash page will prioritize code verification over navigating to the login page.
    /// </summary>
    private const string _hasRegisteredUserKey = "HasRegisteredUser";
    /// <summary>
    /// This represents if the app should remember user settings. true here means that the setting should not be remembered next time the app is opened
    /// </summary>
    private const string _isLoggedOutKey = "IsLoggedOut";
    /// <summary>
    /// For more information, see the XML documentation for <see cref="IAppSettingService.LastVerifiedTime"/>.
    /// </summary>
    private const string _lastVerifiedTimeKey = "LastVerifiedTime";
    /// <summary>
    /// Represents whether or not the current logged in person is anonymous.
    /// </summary>
    private const string _anonymousUserKey = "anonymous";
    /// <summary>
    /// Records that the iOS LastVerifiedTime conversion has already been done on this device.
    /// </summary>
    private const string _lastVerifiedTimeMigratedKey = "Migrated.LastVerifiedTime";

    /// <summary>
    /// These keys only record that a permission prompt was shown once. All three default to false,
    /// so a fresh install or cleared storage asks again.
    /// </summary>
    private const string _locationPeferenceRequestedKey = "PreferenceRequested.Location";
    private const string _calendarPeferenceRequestedKey = "PreferenceRequested.Calendar";
    private const string _cameraPeferenceRequestedKey = "PreferenceRequested.Camera";


    /// <summary>
    /// <para>
    /// There has been a log of cases where the application is not navigating to the available shifts page after
    /// returning from a background state after a considerable amount of time.
    /// The goal here is to move settings that has shown issues with resetting.
    /// Specifically <c>HasRegisteredUser</c> and <c>LastVerifiedTime</c>.
    /// </para>
    /// <para>
    /// In the past references to <code>Xamarin.Essentials.Preferences</code> has been a field <c>normal</c>.
    /// This has caused uncertainty, as to where settings stored with the <code>Set</code> method are saved.
    /// The answer, turns out to be different for Android than for iOS and Microsoft MAUI.
    ///
    /// <list type="number">
    /// <listheader>
    ///   <term>Environment</term>
    ///   <description>Description</description>
    /// </listheader>
    /// <item>
    /// <term>Android</term>
    /// <description>
    ///     <code>
    /// Preferences.Set(key, value)
    ///     </code>
    /// should be equivalent to
    ///     <code>
    /// Preferences.Set(key, value, _androidSharedPreferencesName)
    ///     </code>
    /// </description>
    /// </item>
    /// <item>
    /// <term>iOS and Microsoft MAUI</term>
    /// <description>
    ///     <code>
    /// Preferences.Set(key, value)
    ///     </code>
    /// is the real and only way. For iOS, see the documentation from Microsoft concerning <seealso href="https://docs.microsoft.com/en-us/dotnet/api/foundation.nsuserdefaults.standarduserdefaults">NSUserDefaults</seealso>
    /// </description>
    /// </item>
    /// </list>
    /// </para>
    /// </summary>
    private static bool _hasMigrated;
    private readonly IDeviceInfoService _deviceInfoService;
    /// <summary>
    /// Migration runs from the constructor, so the first instance created in a process converts
    /// stored values before any property can read them.
    /// </summary>
    public AppSettingService(IDeviceInfoService deviceInfoService)
    {
        _deviceInfoService = deviceInfoService;
        Migrate();
    }

    
    bool IAppSettingService.HasRegisteredUser
    {
        set => SetPreference(_hasRegisteredUserKey, value);
        get => GetPreference(_hasRegisteredUserKey, false);
    }
    long IAppSettingService.LastVerifiedTime
    {
        set => SetPreference(_lastVerifiedTimeKey, value);
        get => GetPreference(_lastVerifiedTimeKey, 0L);
    }
    
    /// <summary>
    /// Defaults to true, so an empty store reads as logged out until a login writes false.
    /// </summary>
    bool IAppSettingService.IsLoggedOut
    {
        set => SetPreference(_isLoggedOutKey, value);
        get => GetPreference(_isLoggedOutKey, true);
    }

    bool IAppSettingService.IsLoggedInAnonymous
    {
        set => SetPreference(_anonymousUserKey, value);
        get => GetPreference(_anonymousUserKey, false);
    }
    /// <summary>
    /// Getter and setter for storing and fetching the state for the "Has location permission been requested" -bool value.
    /// </summary>
    bool IAppSettingService.HasLocationPermissionBeenRequested
    {
        set => SetPreference(_locationPeferenceRequestedKey, value);
        get => GetPreference(_locationPeferenceRequestedKey, false);
    }

    /// <summary>
    /// Getter and setter for storing and fetching the state for the "Has Calendar permission been requested" -bool value.
    /// </summary>
    bool IAppSettingService.HasCalendarPermissionBeenRequested
    {
        set => SetPreference(_calendarPeferenceRequestedKey, value);
        get => GetPreference(_calendarPeferenceRequestedKey, false);
    }

    /// <summary>
    /// Getter and setter for storing and fetching the state for the "Has Camera permission been requested" -bool value.
    /// </summary>
    bool IAppSettingService.HasCameraPermissionBeenRequested
    {
        set => SetPreference(_cameraPeferenceRequestedKey, value);
        get => GetPreference(_cameraPeferenceRequestedKey, false);
    }

    #region Marshalling
    /// <summary>
    /// Android reads from the named preferences file and every other platform from the default
    /// store. The setter below must choose the same way or values will never be found.
    /// </summary>
    private bool GetPreference(string key, bool defaultValue)
    {
        return _deviceInfoService.RuntimePlatform == RuntimePlatform.Android
            ? Microsoft.Maui.Storage.Preferences.Get(key, defaultValue, _androidSharedPreferencesName)
            : Microsoft.Maui.Storage.Preferences.Get(key, defaultValue);
    }
    private void SetPreference(string key, bool value)
    {
        if (_deviceInfoService.RuntimePlatform == RuntimePlatform.Android)
        {
            Microsoft.Maui.Storage.Preferences.Set(key, value, _androidSharedPreferencesName);
        }
        else
        {
            Microsoft.Maui.Storage.Preferences.Set(key, value);
        }
    }

    /// <summary>
    /// The overloads pick the stored type from the default argument. LastVerifiedTime has to pass
    /// 0L and not 0, or it reads through the bool or int path.
    /// </summary>
    private long GetPreference(string key, long defaultValue)
    {
        return _deviceInfoService.RuntimePlatform == RuntimePlatform.Android
            ? Microsoft.Maui.Storage.Preferences.Get(key, defaultValue, _androidSharedPreferencesName)
            : Microsoft.Maui.Storage.Preferences.Get(key, defaultValue);
    }
    private void SetPreference(string key, long value)
    {
        if (_deviceInfoService.RuntimePlatform == RuntimePlatform.Android)
        {
            Microsoft.Maui.Storage.Preferences.Set(key, value, _androidSharedPreferencesName);
        }
        else
        {
            Microsoft.Maui.Storage.Preferences.Set(key, value);
        }
    }
    #endregion

    /// <summary>
    /// The static flag limits this to once per process, even if the service is built more than
    /// once. It is set before the work, so a failure part way is not retried until the next launch.
    /// </summary>
    private void Migrate()
    {
        if (!_hasMigrated) // check that cached in-session migration has not been made
        {
            _hasMigrated = true;

            switch (_deviceInfoService.RuntimePlatform)
            {
                case RuntimePlatform.Android:
                    // iOS to Android not yet neccesary
                    break;
                case RuntimePlatform.iOS:
                    // Android to iOS
                    const string BackTickKey = _lastVerifiedTimeKey; // make a copy, to ensure coherence
                    // On iOS a LastVerifiedTime left by an older build is read as a float, then
                    // removed and written back as a long. Removing first makes sure the new Set
                    // does not clash with the old stored type. The cast drops any fraction: 12.9f
                    // becomes 12.
                    if (!Microsoft.Maui.Storage.Preferences.Get(_lastVerifiedTimeMigratedKey, false)
                        && Microsoft.Maui.Storage.Preferences.ContainsKey(BackTickKey))
                    {
                        var value = Microsoft.Maui.Storage.Preferences.Get(key: BackTickKey, 0f);
                        Microsoft.Maui.Storage.Preferences.Remove(key: BackTickKey);
                        Microsoft.Maui.Storage.Preferences.Set(key: BackTickKey, (long)value);
                    }
                    Microsoft.Maui.Storage.Preferences.Set(_lastVerifiedTimeMigratedKey, true);
                    break;
                default:
                    break;
            }
        }
    }
}
