/*
 * Public fields holding the new-version flag, a version string and an update time value.
 */
namespace MeltaVo.Core.Model.UserSettings
{
    public class NewVersionAvailableSettingsModel
    {
        public bool NewVersionAvailable;

        public string VersionAvailableCheckVersion;

        public double LastTimeSinceUpdateApp;
    }
}
