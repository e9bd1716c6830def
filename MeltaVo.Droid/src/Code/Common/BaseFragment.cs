/*
 * Keeps a fragment's saved instance state outside the Android bundle and reloads it into a new
 * view model. On save, the MvvmCross view model state read from the bundle is copied into a
 * RestoredData under "MvxBundle", and the keys the service accepts are moved out of the bundle
 * into that same object. The object is saved under an identifier, and only that identifier is
 * written back into the bundle. On create, the identifier is read back, the data is restored from
 * the service, and its MvvmCross part is applied to the view model through ReloadState.
 * RestoredData stays set for subclasses after OnCreate.
 */
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Java.Lang;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Common.Services.SaveAndRestore;

namespace MeltaVo.Droid.Code.Common
{
    /// <summary>
    /// Fragment version of the BaseActivity state persistence: the bundle keeps only an identifier,
    /// and the data is kept in the save-and-restore service.
    /// </summary>
    public class BaseFragment<TViewModel> : MvxFragment<TViewModel>
        where TViewModel : BaseViewModel
    {
        /// <summary>
        /// This is the only key OnCreate looks for. It is also passed to IsKeyWeWantToStore with
        /// each bundle key.
        /// </summary>
        private const string _bundleKeyUniqueIdentifier = "UniqueIdentifier";

        #region Services

        private ISaveAndRestoreService _mSaveAndRestoreService;

        /// <summary>
        /// The service is resolved on first access and cached. A null result is resolved again on
        /// the next access, and while it is null both lifecycle methods skip their persistence
        /// work.
        /// </summary>
        private ISaveAndRestoreService SaveAndRestoreService
        {
            get
            {
                if (_mSaveAndRestoreService == null)
                {
                    _mSaveAndRestoreService = DependencyUtils.Resolve<ISaveAndRestoreService>();
                }

                return _mSaveAndRestoreService;
            }
        }

        private IMvxSavedStateConverter _mMvxSavedStateConverter;

        /// <summary>
        /// This is resolved lazily in the same way. When it is null, no "MvxBundle" entry is saved
        /// and only the plain keys are moved.
        /// </summary>
        private IMvxSavedStateConverter MvxSavedStateConverter
        {
            get
            {
                if (_mMvxSavedStateConverter == null)
                {
                    _mMvxSavedStateConverter =
                        DependencyUtils.Resolve<IMvxSavedStateConverter>();
                }

                return _mMvxSavedStateConverter;
            }
        }

        /// <summary>
        /// Set in OnCreate when the bundle carries an identifier. It stays null on a first start,
        /// or when the service returns nothing for that identifier.
        /// </summary>
        protected RestoredData RestoredData;

        #endregion

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            //We don't check for isChangingConfigurations as this command reloads from a persistent state
            if (savedInstanceState != null && savedInstanceState.ContainsKey(_bundleKeyUniqueIdentifier))
            {
                // An empty identifier or an unresolved service leaves RestoredData null and the
                // view model untouched.
                var resteredDataIdentifier = savedInstanceState.GetString(_bundleKeyUniqueIdentifier);
                if (!string.IsNullOrEmpty(resteredDataIdentifier) && SaveAndRestoreService != null)
                {
                    RestoredData = SaveAndRestoreService.RestoreForIdentifier(resteredDataIdentifier);

                    // Reloads only into a new view model, so a kept instance is not reloaded on
                    // every configuration change.
                    if (ViewModel.IsNewViewModel && RestoredData != null)
                    {
                        LogTrace.TaggedTrace("SaveAndRestoreService", "START RESTORE BaseFragment");
                        // Reads back the "MvxBundle" dictionary written in OnSaveInstanceState.
                        // When none was stored, the result is null and nothing is reloaded.
                        var viewModelSavedState = SaveAndRestoreService.ExtractMvxBundleFromRestoredData(RestoredData);
                        if (viewModelSavedState != null)
                        {
                            ViewModel.ReloadState(viewModelSavedState);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as BaseActivity.OnSaveInstanceState: the MvvmCross state goes under
        /// "MvxBundle" and the stored keys are moved out of the bundle.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            //Extra settings for everything that is MvvmCross related
            if (outState.IsEmpty)
            {
                // An empty bundle is left as it is, so no identifier is written and the next
                // OnCreate restores nothing.
                return;
            }

            if (SaveAndRestoreService == null)
            {
                LogTrace.TaggedTrace("SaveAndRestoreService", "NULL!");
                // Without the service, the bundle keeps all of its keys and Android saves them in
                // the normal way.
                return;
            }

            if (outState.KeySet() != null && outState?.KeySet()?.Count > 0)
            {
                var restoredData = new RestoredData();

                // The converter reads the MvvmCross state out of the bundle. Its string pairs are
                // then copied into a plain dictionary for storage.
                var mxStatebundle = MvxSavedStateConverter?.Read(outState);
                if (mxStatebundle != null)
                {
                    var bundleDictionary = new Dictionary<string, string>();
                    foreach (var keyValuePair in mxStatebundle.Data )
                    {
                        bundleDictionary.Add(keyValuePair.Key, keyValuePair.Value);
                    }

                    restoredData.Add("MvxBundle", bundleDictionary);
                }

                // A reversed copy lets keys be removed while looping.
                foreach (var key in outState.KeySet()?.Reverse())
                {
                    // The MvvmCross entry is already held under "MvxBundle", so it is dropped from
                    // the bundle instead of being stored twice.
                    if (key.Equals("MvxSaved"))
                    {
                        outState.Remove(key);
                        continue;
                    }

                    // Keys the service does not accept stay in the bundle and are saved by Android
                    // in the normal way.
                    if (SaveAndRestoreService.IsKeyWeWantToStore(key, _bundleKeyUniqueIdentifier))
                    {
                        var value = outState.Get(key);

                        // object could have been removed by Xamarin binding
                        if (value != null)
                        {
                            // Java.Lang is imported here, so String and Integer are the Java
                            // types, the same as in BaseActivity.
                            if (value.GetType() == typeof(Java.Lang.String))
                            {
                                var stringValue = outState.GetString(key, null);
                                // An empty string is not stored, but its key is still removed
                                // below, so after a restore it is simply missing.
                                if (!string.IsNullOrEmpty(stringValue))
                                {
                                    restoredData.Add(key, stringValue);
                                }
                            }
                            else if (value.GetType() == typeof(Java.Lang.Boolean))
                            {
                                var booleanValue = outState.GetBoolean(key);
                                restoredData.Add(key, booleanValue);
                            }
                            else if (value.GetType() == typeof(Integer))
                            {
                                var intValue = outState.GetInt(key);
                                restoredData.Add(key, intValue);
                            }
                            else
                            {
                                // Any other type is kept as the raw Java object taken from the
                                // bundle.
                                restoredData.Add(key, value);
                            }
                        }

                        // The key is removed whether or not a value was stored. For example, if
                        // the service accepts a key "title" with value "Home", that entry moves
                        // into RestoredData, and the bundle keeps only unaccepted keys plus the
                        // identifier added next.
                        outState.Remove(key);
                    }
                }

                // save in service    
                var prefString = SaveAndRestoreService.GetUniqueIdentifierForType(GetType());
                // This is written after the loop, so the identifier itself is never removed from
                // the bundle.
                outState.PutString(_bundleKeyUniqueIdentifier, prefString);
                // The data is saved under the same identifier that OnCreate later passes to
                // RestoreForIdentifier.
                SaveAndRestoreService.SaveForIdentifier(prefString, restoredData);
                LogTrace.TaggedTrace("SaveAndRestoreService", "SAVED BaseFragment");
            }
        }
    }
}
