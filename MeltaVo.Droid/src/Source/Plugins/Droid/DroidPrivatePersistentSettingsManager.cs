/*
 * Keeps the screenshot permission in a private SharedPreferences file whose name and keys are
 * prefixed with the package name. An in-memory copy plus a "set" flag avoids repeated reads: the
 * first read of ScreenshotsEnabled loads from preferences, later reads use the cache. Writes and
 * clears update the cache at once and do the disk work on a background task.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace MeltaVo.Droid.Source.Plugins.Droid
{
    public class DroidPrivatePersistentSettingsManager : IDroidSettingsManager
    {
        private const string SettingsFileName = "APP_PRVT_PERSISTENT_SETT";
        private const string PropertyScreenshots = "AllowScreenshots";

        /// <summary>
        /// While false, _storeScreenshots holds no known value and the getter must load it from
        /// preferences.
        /// </summary>
        private bool _storeScreenshotsSet = false;
        private bool _storeScreenshots = false;

        public void StoreScreenshotsEnabled(bool enabled)
        {
            _storeScreenshots = enabled;
            _storeScreenshotsSet = true;

            // Commit runs off the calling thread so it is not blocked on disk; the cache is
            // already updated, so reads in this process see the new value before the write ends.
            Task.Factory.StartNew(() =>
            {
                StoreStateProperty(GetPropertyName(PropertyScreenshots), enabled);
            });
        }

        public bool ScreenshotsEnabled
        {
            get
            {
                if (_storeScreenshotsSet)
                    return _storeScreenshots;
                else
                {
                    // A key that was never stored reads as false.
                    _storeScreenshots = GetStateProperty(GetPropertyName(PropertyScreenshots), false);
                    _storeScreenshotsSet = true;
                    return _storeScreenshots;
                }
            }
        }

        /// <summary>
        /// Clears the file in the background and sets the cached screenshot value to the unset
        /// default at once, so reads right after this call already see the cleared state.
        /// </summary>
        public void ClearAllSettings()
        {
            _storeScreenshots = false;
            _storeScreenshotsSet = true;

            Task.Factory.StartNew(() =>
            {
                var preferences = Application.Context.GetSharedPreferences(GetPreferenceFilename(), FileCreationMode.Private);
                var edit = preferences.Edit();
                edit.Clear();
                edit.Commit();
            });
        }

        private void StoreStateProperty(string key, bool value)
        {
            var settings = Application.Context.GetSharedPreferences(GetPreferenceFilename(), FileCreationMode.Private);
            var editor = settings.Edit();
            editor.PutBoolean(key, value);
            editor.Commit();
        }

        private bool GetStateProperty(string key, bool defaultValue)
        {
            var settings = Application.Context.GetSharedPreferences(GetPreferenceFilename(), FileCreationMode.Private);
            return settings.GetBoolean(key, defaultValue);
        }

        /// <summary>
        /// With package "com.x", the identifier "AllowScreenshots" becomes the key
        /// "com.x_AllowScreenshots".
        /// </summary>
        private string GetPropertyName(string identifier)
        {
            return $"{Application.Context.PackageName}_{identifier}";
        }

        private string GetPreferenceFilename()
        {
            return $"{Application.Context.PackageName}_{SettingsFileName}";
        }
    }
}
