/*
 * Moves a fragment's saved instance state out of the Android bundle and into a save-and-restore
 * service, so that only an identifier stays in the system bundle. On save, the keys the service
 * accepts are copied into a RestoredData object and removed from the bundle. The identifier is
 * then written to the bundle and the data is stored under it. On create, that identifier is read
 * back and the service returns the RestoredData, which subclasses read through the protected
 * field.
 */
using System.Linq;
using Android.OS;
using AndroidX.Fragment.App;
using Java.Lang;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Common.Services.SaveAndRestore;
using String = Java.Lang.String;
using Boolean = Java.Lang.Boolean;

namespace MeltaVo.Droid.Source.Base.Droid
{
    public class BaseDefaultFragment : AndroidX.Fragment.App.Fragment
    {
        private const string _bundleKeyUniqueIdentifier = "UniqueIdentifier";
        /// <summary>
        /// Filled on first access by the SaveAndRestoreService property; if resolution returns
        /// null, the next access tries to resolve again.
        /// </summary>
        private ISaveAndRestoreService _mSaveAndRestoreService;

        /// <summary>
        /// Stays null unless OnCreate found a non-empty identifier and the service returned data,
        /// so subclasses reading it must handle null.
        /// </summary>
        protected RestoredData RestoredData;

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

        /// <summary>
        /// Constructor used by the Android runtime when it wraps an existing Java object; it only
        /// passes the handle and ownership to the base class.
        /// </summary>
        public BaseDefaultFragment(nint javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public BaseDefaultFragment() : base()
        {
           
        }


        /// <summary>
        /// Only loads RestoredData; subclasses read their own values from it after calling base.
        /// </summary>
        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // A bundle without the identifier key, such as on first creation, leaves RestoredData
            // null.
            if (savedInstanceState != null && savedInstanceState.ContainsKey(_bundleKeyUniqueIdentifier))
            {
                var uniqueIdentifier = savedInstanceState.GetString(_bundleKeyUniqueIdentifier);
                if (!string.IsNullOrEmpty(uniqueIdentifier) && SaveAndRestoreService != null)
                {
                    LogTrace.TaggedTrace("SaveAndRestoreService", "START RESTORE " + nameof(BaseDefaultFragment));
                    RestoredData = SaveAndRestoreService.RestoreForIdentifier(uniqueIdentifier);
                }
            }
        }

        /// <summary>
        /// Accepted keys move from outState into the service, so the system bundle keeps only the
        /// identifier. The identifier depends on the fragment type, so two instances of one type
        /// share saved data.
        /// </summary>
        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // An empty bundle writes no identifier, so the next OnCreate restores nothing.
            if (outState.IsEmpty)
            {
                return;
            }
            if (SaveAndRestoreService == null)
            {
                LogTrace.TaggedTrace("SaveAndRestoreService", "NULL!");
                return;
            }
            if (outState.KeySet() != null && outState?.KeySet()?.Count > 0)
            {
                var saveData = new RestoredData();
                // Iterates over a snapshot of the keys because keys are removed inside the loop.
                foreach (var key in outState.KeySet().Reverse())
                {
                    // Keys the service rejects are left untouched in outState and travel in the
                    // system bundle as usual.
                    if (SaveAndRestoreService.IsKeyWeWantToStore(key, _bundleKeyUniqueIdentifier))
                    {
                        var value = outState.Get(key);
                        if (value != null)
                        {
                            // Java boxed values are read back through the typed getters; empty
                            // strings are skipped, and they come back as absent.
                            if (value.GetType() == typeof(String))
                            {
                                var stringValue = outState.GetString(key);
                                if (!string.IsNullOrEmpty(stringValue))
                                {
                                    saveData.Add(key, stringValue);
                                }
                            }
                            else if (value.GetType() == typeof(Boolean))
                            {
                                var booleanValue = outState.GetBoolean(key);
                                saveData.Add(key, booleanValue);
                            }
                            else if (value.GetType() == typeof(Integer))
                            {
                                var intValue = outState.GetInt(key);
                                saveData.Add(key, intValue);
                            }
                            else
                            {
                                // Any other type is stored as the Java object that Get returned.
                                saveData.Add(key, value);
                            }
                        }
                        // The key is removed even when its value was null, so an accepted key
                        // never reaches the system bundle.
                        outState.Remove(key);
                    }
                }
                var uniqueIdentifier = SaveAndRestoreService.GetUniqueIdentifierForType(this.GetType());
                // The identifier is added after the loop, so the removal pass never sees it.
                outState.PutString(_bundleKeyUniqueIdentifier, uniqueIdentifier);
                SaveAndRestoreService.SaveForIdentifier(uniqueIdentifier, saveData);
                LogTrace.TaggedTrace("SaveAndRestoreService", "SAVED " + nameof(BaseDefaultFragment));
            }
        }

    }
}
