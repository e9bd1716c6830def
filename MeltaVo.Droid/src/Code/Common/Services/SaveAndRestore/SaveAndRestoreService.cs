/*
 * Keeps per-screen saved state across Android process recreation. A caller saves a RestoredData
 * under an identifier from GetUniqueIdentifierForType, and each save rewrites the whole static map
 * as encrypted JSON in MAUI Preferences on a background task. RestoreForIdentifier reads the
 * in-memory map, reloading it from Preferences only when the map is empty, as in a fresh process,
 * and then schedules that entry's removal in the background. One static lock serializes every
 * access to the map. The remaining helpers filter which bundle keys are worth keeping and rebuild
 * an MvxBundle from whatever shape the stored value has after a JSON round trip.
 */
using MvvmCross.Base;
using MvvmCross.ViewModels;
using Newtonsoft.Json.Linq;
using MeltaVo.Core.Code.Common.Services.DeviceInfo;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeltaVo.Droid.Code.Common.Services.SaveAndRestore
{
    public class SaveAndRestoreService : ISaveAndRestoreService
    {
        private readonly bool _extraLoggingToDebug = false; // NOTE: turn it on manually when needed (can be caused timeout's when debugging and pulling data)

        /// <summary>
        /// Single Preferences key holding the entire map, so every push overwrites all identifiers
        /// at once.
        /// </summary>
        private const string _keySaveAndRestorePersisted = "SaveAndRestorePersisted";

        // Note we have to store this statically because Android can restart or recreate an entirely new service (when Androind kills process and restores)
        // Each time SaveAndRestoreService is newly created. To combat that we store this data statically so it is shared across all instances.
        // Sadly not sensitive information should be stored here!
        // https://developer.android.com/guide/topics/manifest/application-element (android:allowBackup)
        static readonly object _lockSave = new object();
        /// <summary>
        /// Maps each unique identifier to its saved data; only touched while holding _lockSave, and
        /// replaced wholesale by a successful pull.
        /// </summary>
        static Dictionary<string, RestoredData> _data = new Dictionary<string, RestoredData>();

        private IMvxJsonConverter _jsonConverter;
        /// <summary>
        /// Resolved lazily on first use; it is not locked itself, but in this class it is only used
        /// inside _lockSave sections.
        /// </summary>
        protected IMvxJsonConverter JsonConverter
        {
            get
            {
                if (_jsonConverter == null)
                {
                    _jsonConverter = DependencyUtils.Resolve<IMvxJsonConverter>();
                }
                return _jsonConverter;
            }
        }

        /// <summary>
        /// Work runs on a thread-pool task, so the returned task must be awaited to know the data
        /// is in memory and persisted. A null identifier is silently ignored.
        /// </summary>
        public Task SaveForIdentifier(string uniqueIdentifier, RestoredData dataToSave)
        {
            return Task.Run(() =>
            {
                if (uniqueIdentifier == null)
                {
                    return;
                }

                lock (_lockSave)
                {
                    if (_data == null)
                    {
                        _data = new Dictionary<string, RestoredData>();
                    }
                    // Dictionary.Add throws on a duplicate key, so any earlier entry for this
                    // identifier is dropped first; saving the same identifier twice overwrites.
                    RemoveForIdentifier(uniqueIdentifier);                    
                    _data.Add(uniqueIdentifier, dataToSave);

                    // Persists the whole map, including other screens' entries, inside the same
                    // lock so Preferences writes cannot interleave.
                    PushDataToPreferences();
                }
            });
        }

        /// <summary>
        /// Runs synchronously on the caller's thread and may wait while a background save holds the
        /// lock; returns null for an unknown identifier.
        /// </summary>
        public RestoredData RestoreForIdentifier(string uniqueIdentifier)
        {
            RestoredData output = null;
            lock (_lockSave)
            {
                // An empty map means this process has neither saved nor loaded anything yet, e.g.
                // after Android recreated the process, so the persisted copy is loaded first.
                if (_data?.Count == 0)
                {
                    PullDataFromPreferences();
                }

                if (_data == null)
                {
                    return null;
                }

                // This read is under _lockSave, so it cannot run while a background save is changing
                // _data.
                _data.TryGetValue(uniqueIdentifier, out output);
            }

            // The value is returned immediately while removal and re-persisting happen later on a
            // background task. Preferences is rewritten only when entries remain, because
            // PushDataToPreferences skips an empty map.
            Task.Run(() =>
            {
                lock (_lockSave)
                {
                    RemoveForIdentifier(uniqueIdentifier);
                    PushDataToPreferences();
                }
            });

            return output;
        }

        /// <summary>
        /// Caller must hold _lockSave; a null map or an unknown identifier is a no-op.
        /// </summary>
        private void RemoveForIdentifier(string uniqueIdentifier)
        {
            if (_data == null)
            {
                return;
            }
            else if (_data.ContainsKey(uniqueIdentifier))
            {
                _data.Remove(uniqueIdentifier);
            }
        }

        /// <summary>
        /// A fresh GUID gives two instances of the same type distinct identifiers, e.g.
        /// "MainViewModel" followed by a 36-character GUID string; a null type yields a bare GUID.
        /// </summary>
        public string GetUniqueIdentifierForType(Type type)
        {
            if (type == null)
            {
                return Guid.NewGuid().ToString();
            }

            return type.Name + Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Caller must hold _lockSave. Serializes the full map to JSON, encrypts it with the
        /// device-info service's key and stores it under the single Preferences key. Any failure is
        /// logged and swallowed, and a failure before the write leaves the previous persisted value
        /// in place.
        /// </summary>
        private void PushDataToPreferences()
        {
            if (_data == null)
            {
                return;
            }

            try
            {
                string newDataString = JsonConverter.SerializeObject(_data);

                if (string.IsNullOrEmpty(newDataString))
                {
                    if (_extraLoggingToDebug)
                    {
                        LogTrace.TaggedTrace("SaveAndRestoreService", "DATA serialized is empty so don't persist");
                    }
                }

                // An empty map is not written, so the last non-empty snapshot stays in
                // Preferences.
                if (_data.Count > 0)
                {
                    string key = DependencyUtils.Resolve<IDeviceInfoService>().EncryptionKey;
                    string persistString = EncryptionUtils.Encrypt(newDataString, key);

                    Microsoft.Maui.Storage.Preferences.Set(_keySaveAndRestorePersisted, persistString);
                    if (_extraLoggingToDebug)
                    {
                        LogTrace.TaggedTrace("SaveAndRestoreService", $"PERSISTED");
                    }
                }
                else
                {
                    if (_extraLoggingToDebug)
                    {
                        LogTrace.TaggedTrace("SaveAndRestoreService", $"DATA EMPTY SO DON'T PERSIST");
                    }
                }
            }
            catch (Exception ex)
            {
                LogTrace.TaggedTrace("SaveAndRestoreService", "PushDataToPreferences", ex);
            }
        }

        /// <summary>
        /// Caller must hold _lockSave. Loads only into an empty map: it reads the stored string,
        /// decrypts it with the same device key and deserializes it. The map is replaced only when
        /// the result has at least one entry, and errors are logged and leave the map unchanged.
        /// </summary>
        private void PullDataFromPreferences()
        {
            // Also returns for a null map, because null?.Count != 0 evaluates to true.
            if (_data?.Count != 0)
            {
                return; // We do not want to pull from preferences
            }

            if (_extraLoggingToDebug)
            {
                LogTrace.TaggedTrace("SaveAndRestoreService", "NEED A PULL!");
            }

            try
            {
                string key = DependencyUtils.Resolve<IDeviceInfoService>().EncryptionKey;
                string persistString = Microsoft.Maui.Storage.Preferences.Get(_keySaveAndRestorePersisted, String.Empty);

                string serializedDataString = EncryptionUtils.Decrypt(persistString, key);

                if (string.IsNullOrEmpty(serializedDataString))
                {
                    if (_extraLoggingToDebug)
                    {
                        LogTrace.TaggedTrace("SaveAndRestoreService", "PULL IS EMPTY");
                    }

                    return;
                }

                Dictionary<string, RestoredData> deserializedData =
                    JsonConverter.DeserializeObject<Dictionary<string, RestoredData>>(serializedDataString);

                if (deserializedData != null && deserializedData.Count > 0)
                {
                    _data = deserializedData;

                    if (_extraLoggingToDebug)
                    {
                        LogTrace.TaggedTrace("SaveAndRestoreService", "PULL SUCCESSFULL AND DATA IS SET");
                    }
                }
                else
                {
                    if (_extraLoggingToDebug)
                    {
                        LogTrace.TaggedTrace("SaveAndRestoreService", "PULL ERROR WHILE DESERIALIZING");
                    }
                }
            }
            catch (Exception ex)
            {
                LogTrace.TaggedTrace("SaveAndRestoreService", "PullDataFromPreferences", ex);
            }
        }

        /// <summary>
        /// Decides which bundle keys go into saved data. Empty input is rejected, as are keys with
        /// the Android, Google, AndroidX, component or view-holder-state prefixes, which match
        /// case-insensitively. Also rejected are the cache key written by
        /// OverrideSingleViewModelCache and the bundle's own identifier key, both compared
        /// case-sensitively. For example "android:viewHierarchyState" gives false and "SelectedId"
        /// gives true.
        /// </summary>
        public bool IsKeyWeWantToStore(string keyToCheck, string bundleKeyUniqueIdentifier)
        {
            if (string.IsNullOrEmpty(keyToCheck) || string.IsNullOrEmpty(bundleKeyUniqueIdentifier))
            {
                return false;
            }

            var output =
                keyToCheck.StartsWith("android:", StringComparison.OrdinalIgnoreCase) == false
                && keyToCheck.StartsWith("com.google.", StringComparison.OrdinalIgnoreCase) == false
                && keyToCheck.StartsWith("KEY_COMPONENT_", StringComparison.OrdinalIgnoreCase) == false
                && keyToCheck.StartsWith("androidx.", StringComparison.OrdinalIgnoreCase) == false
                && keyToCheck.StartsWith("VIEWHOLDER_STATES_", StringComparison.OrdinalIgnoreCase) == false
                && keyToCheck.Equals("__mvxVMCacheKey") == false
                && keyToCheck.Equals(bundleKeyUniqueIdentifier) == false;

            return output;
        }

        /// <summary>
        /// Rebuilds an MvxBundle from the "MvxBundle" entry. The entry is accepted as an MvxBundle
        /// stored in memory, as a Json.NET container after a pull from Preferences, or as a string
        /// dictionary. Any other type, a missing entry or an exception gives null.
        /// </summary>
        public MvxBundle ExtractMvxBundleFromRestoredData(RestoredData restoredData)
        {
            try
            {
                if (restoredData == null || restoredData.ContainsKey("MvxBundle") == false)
                {
                    if (_extraLoggingToDebug)
                    {
                        LogTrace.TaggedTrace("SaveAndRestoreService", "ExtractMvxBundleFromRestoredData: Scenario 1");
                    }

                    return null;
                }

                var data = restoredData.Get("MvxBundle");

                MvxBundle mvxBundleData = data as MvxBundle;
                if (mvxBundleData != null)
                {
                    if (_extraLoggingToDebug)
                    {
                        LogTrace.TaggedTrace("SaveAndRestoreService", "ExtractMvxBundleFromRestoredData: Scenario 2");
                    }
                    return mvxBundleData;
                }

                // Newtonsoft.Json.Linq.JObject get loaded when deserializing
                // so we check for "Newtonsoft.Json.Linq.JContainer" instead which is the base class of JObject
                if (data is JContainer mvxBundleDataAsJContainer)
                {
                    if (_extraLoggingToDebug)
                    {
                        LogTrace.TaggedTrace("SaveAndRestoreService", "ExtractMvxBundleFromRestoredData: Scenario 3");
                    }

                    // Each JSON property becomes a string entry of the new bundle; if the
                    // container cannot be read as a string dictionary, ToObject throws and the
                    // catch below leads to null.
                    var mvxDictionaryResult = mvxBundleDataAsJContainer.ToObject<Dictionary<string, string>>();
                    MvxBundle mvxBundleFromJContainerResult = new MvxBundle(mvxDictionaryResult);
                    return mvxBundleFromJContainerResult;
                }

                // Check if inner content is Dictionary
                Dictionary<string, string> mvxBundleDataAsDictionary = data as Dictionary<string, string>;
                if (mvxBundleDataAsDictionary != null)
                {
                    if (_extraLoggingToDebug)
                    {
                        LogTrace.TaggedTrace("SaveAndRestoreService", "ExtractMvxBundleFromRestoredData: Scenario 4");
                    }

                    MvxBundle mvxBundleFromDictionaryResult = new MvxBundle(mvxBundleDataAsDictionary);
                    return mvxBundleFromDictionaryResult;
                }

                if (_extraLoggingToDebug)
                {
                    LogTrace.TaggedTrace("SaveAndRestoreService", $"ExtractMvxBundleFromRestoredData: Scenario 5: {data.GetType()}");
                }

            }
            catch (Exception ex)
            {
                LogTrace.TaggedTrace("SaveAndRestoreService", $"ExtractMvxBundleFromRestoredData for class: {GetType().Name}", ex);
            }

            return null;
        }
    }
}
