/*
 * Declares storage for a screenshots-enabled flag, plus a way to clear every stored setting.
 */
namespace MeltaVo.Droid.Source.Plugins.Droid
{
    public interface IDroidSettingsManager
    {
        void ClearAllSettings();

        void StoreScreenshotsEnabled(bool enabled);

        bool ScreenshotsEnabled { get; }
    }
}
