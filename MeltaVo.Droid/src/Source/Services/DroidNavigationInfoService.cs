/*
 * Keeps string navigation arguments per key in a private SharedPreferences file, with an in-memory
 * cache of CacheData entries. Load fills the cache from preferences the first time a key is read.
 * Save updates the cache and writes through on a background task. Delete blanks the cached value
 * and may remove the key from preferences in the background.
 */
using MeltaVo.Core.Services;
using MeltaVo.Core.Services.Impl;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace MeltaVo.Droid.Source.Services
{
    /// <summary>
    /// Cache entry: Data is the value, and IsChecked is true once it has been loaded from or saved
    /// to preferences.
    /// </summary>
    public class CacheData
    {
        public bool IsChecked { get; set; }
        public string Data { get; set; }
    }

    public class DroidNavigationInfoService : AbstractNativeNavigationInfoService
    {
        private const string SharedNavigationPrefsName = "SOLNERIA_NTV_NAV_ARGS";

        private ConcurrentDictionary<string, CacheData> _data = new ConcurrentDictionary<string, CacheData>();
        
        public override void Delete(string key)
        {
            var isNotInPreference = true;
            if (_data.ContainsKey(key))
            {
                // Removal from preferences is skipped only when the entry is cached, checked and
                // already empty. For example, Data "" with IsChecked true gives false || false, so
                // nothing is scheduled.
                isNotInPreference &= !(string.IsNullOrEmpty(_data[key].Data)) || !_data[key].IsChecked;
                // The entry stays cached with empty Data and keeps IsChecked. While checked, a
                // later Load therefore returns an empty string rather than defaultValue.
                _data[key].Data = string.Empty;
            }

            if (isNotInPreference)
            {
                Task.Factory.StartNew(() => { DeletePreference(key); });
            }
        }

        public override string Load(string key, string defaultValue)
        {
            if (!_data.ContainsKey(key))
            {
                var item = new CacheData
                {
                    Data = GetPreference(key, defaultValue), IsChecked = true
                };
                _data.TryAdd(key, item);
            }
            else if (!_data[key].IsChecked)
            {
                _data[key].Data = GetPreference(key, defaultValue);
                _data[key].IsChecked = true;
            }

            // Returns cached Data even when it was blanked by Delete.
            return _data[key].Data;
        }

        public override void Save(string key, string navigationInfo)
        {
            if (_data.ContainsKey(key))
            {
                _data[key].Data = navigationInfo;
                _data[key].IsChecked = true;
            }
            else
            {
                var item = new CacheData { Data = navigationInfo, IsChecked = true };
                _data.TryAdd(key, item);
            }

            // The cache is updated first, so Loads that follow see the new value before this write
            // reaches preferences.
            Task.Factory.StartNew(() =>
            {
                SetPreference(key, navigationInfo);
            });
        }

        private string GetPreference(string key, string defaultValue = "")
        {
            var preferences = global::Android.App.Application.Context.GetSharedPreferences(SharedNavigationPrefsName, Android.Content.FileCreationMode.Private);
            return preferences.GetString(key, defaultValue);
        }

        private void SetPreference(string key, string val)
        {
            var preferences = global::Android.App.Application.Context.GetSharedPreferences(SharedNavigationPrefsName, Android.Content.FileCreationMode.Private);
            var prefEditor = preferences.Edit();
            prefEditor.PutString(key, val);
            prefEditor.Commit();
        }

        private void DeletePreference(string key)
        {
            var preferences = global::Android.App.Application.Context.GetSharedPreferences(SharedNavigationPrefsName, Android.Content.FileCreationMode.Private);
            // An edit is committed only when the key exists in the file.
            if (preferences.Contains(key))
            {
                var prefEditor = preferences.Edit();
                prefEditor.Remove(key);
                prefEditor.Commit();
            }
        }
    }
}
