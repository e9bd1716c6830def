/*
 * Stores app flags and one timestamp in a private SharedPreferences file, with in-memory caches in
 * front. Each property reads through GetPreference, which returns the cached value or loads it
 * from preferences and caches it through SetPreference. Writes update the cache at once and save
 * to disk on a background task. SetPreference skips the disk write when the cached value already
 * matches. Bool and long values live in separate dictionaries, and the matching overload is chosen
 * by the type of the default value.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;
using MeltaVo.Core.Services;

namespace MeltaVo.Droid.Source.Services
{
    public class AndroidAppSettingService : IAppSettingService
    {
        /// <summary>
        /// Every key below lives in this one preferences file, so renaming it orphans previously
        /// stored values.
        /// </summary>
        private const string _sharedPrefsName = "SOLNERIAAppSettings";

        private const string _hasRegisteredUserKey = "HasRegisteredUser";
        private const string _isLoggedOutKey = "IsLoggedOut";
        private const string _lastVerifiedTimeKey = "LastVerifiedTime";
        private const string _anonymousUserKey = "anonymous";

        private const string _locationPeferenceRequestedKey = "PreferenceRequested.Location";
        private const string _calendarPeferenceRequestedKey = "PreferenceRequested.Calendar";
        private const string _storagePeferenceRequestedKey = "PreferenceRequested.Storage";
        private const string _cameraPeferenceRequestedKey = "PreferenceRequested.Camera";

        /// <summary>
        /// Holds the last value read or written for each key. Entries are never removed, so after
        /// first access a key is served without touching preferences.
        /// </summary>
        private ConcurrentDictionary<string, bool> _boolData = new ConcurrentDictionary<string, bool>();
        private ConcurrentDictionary<string, long> _longData = new ConcurrentDictionary<string, long>();

        public bool HasRegisteredUser
        {
            get => GetPreference(_hasRegisteredUserKey, false);
            set => SetPreference(_hasRegisteredUserKey, value);
        }

        public bool IsLoggedOut
        {
            // Defaults to true, so with nothing stored the user counts as logged out.
            get => GetPreference(_isLoggedOutKey, true);
            set => SetPreference(_isLoggedOutKey, value);
        }

        public long LastVerifiedTime
        {
            // Returns 0 until a time has been stored.
            get => GetPreference(_lastVerifiedTimeKey, 0L);
            set => SetPreference(_lastVerifiedTimeKey, value);
        }

        public bool IsLoggedInAnonymous
        {
            get => GetPreference(_anonymousUserKey, false);
            set => SetPreference(_anonymousUserKey, value);
        }

        public bool HasLocationPermissionBeenRequested
        {
            get => GetPreference(_locationPeferenceRequestedKey, false);
            set => SetPreference(_locationPeferenceRequestedKey, value);
        }

        public bool HasCalendarPermissionBeenRequested
        {
            get => GetPreference(_calendarPeferenceRequestedKey, false);
            set => SetPreference(_calendarPeferenceRequestedKey, value);
        }

        public bool HasStoragePermissionBeenRequested
        {
            get => GetPreference(_storagePeferenceRequestedKey, false);
            set => SetPreference(_storagePeferenceRequestedKey, value);
        }

        public bool HasCameraPermissionBeenRequested
        {
            get => GetPreference(_cameraPeferenceRequestedKey, false);
            set => SetPreference(_cameraPeferenceRequestedKey, value);
        }

        private bool GetPreference(string key, bool defaultValue)
        {
            if (_boolData.ContainsKey(key))
            {
                return _boolData[key];
            }

            var preferences =
                global::Android.App.Application.Context.GetSharedPreferences(_sharedPrefsName,
                    Android.Content.FileCreationMode.Private);
            // The default is returned when the key is absent from the file.
            var val = preferences.GetBoolean(key, defaultValue);
            // The key is not cached yet, so SetPreference also writes the value back. For an
            // absent key, this stores the default in the file.
            SetPreference(key, val);
            return val;
        }

        private void SetPreference(string key, bool val)
        {
            if (_boolData.ContainsKey(key))
            {
                // An equal value returns here, skipping the background write.
                if (_boolData[key] == val)
                {
                    return;
                }

                _boolData[key] = val;
            }
            else
            {
                // If another thread added the key first, TryAdd leaves that value in place, but
                // the write below still saves this one.
                _boolData.TryAdd(key, val);
            }

            // The cache already holds the new value, so reads see it before this background Commit
            // finishes.
            Task.Factory.StartNew(() =>
            {
                var preferences = global::Android.App.Application.Context.GetSharedPreferences(_sharedPrefsName,
                    Android.Content.FileCreationMode.Private);
                var prefEditor = preferences.Edit();
                prefEditor.PutBoolean(key, val);
                prefEditor.Commit();
            });
        }

        /// <summary>
        /// Long counterpart of the bool reader, chosen when the default is a long such as 0L.
        /// </summary>
        private long GetPreference(string key, long defaultValue)
        {
            if (_longData.ContainsKey(key))
            {
                return _longData[key];
            }

            var preferences =
                global::Android.App.Application.Context.GetSharedPreferences(_sharedPrefsName,
                    Android.Content.FileCreationMode.Private);
            var val = preferences.GetLong(key, defaultValue);
            SetPreference(key, val);
            return val;
        }

        /// <summary>
        /// Same cache-then-save steps as the bool overload, using PutLong.
        /// </summary>
        private void SetPreference(string key, long val)
        {
            if (_longData.ContainsKey(key))
            {
                if (_longData[key] == val)
                {
                    return;
                }

                _longData[key] = val;
            }
            else
            {
                _longData.TryAdd(key, val);
            }

            Task.Factory.StartNew(() =>
            {
                var preferences = global::Android.App.Application.Context.GetSharedPreferences(_sharedPrefsName,
                    Android.Content.FileCreationMode.Private);
                var prefEditor = preferences.Edit();
                prefEditor.PutLong(key, val);
                prefEditor.Commit();
            });
        }
    }
}
