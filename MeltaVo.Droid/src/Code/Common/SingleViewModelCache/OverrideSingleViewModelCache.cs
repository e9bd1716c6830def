/*
 * Holds at most one view model across an activity's teardown and recreation. It tags the outgoing
 * bundle with a fresh GUID and hands the view model back only to a bundle carrying that same GUID.
 */
using System;
using System.Text;
using Android.OS;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;

namespace MeltaVo.Droid.Code.Common.SingleViewModelCache
{
    public class OverrideSingleViewModelCache : IMvxSingleViewModelCache
    {
        private const string BundleCacheKey = "__mvxVMCacheKey";

        private string _currentCacheKey;
        private IMvxViewModel _viewModel;

        public void Cache(IMvxViewModel toCache, Bundle bundle)
        {
            if (toCache == null)
                return;

            _currentCacheKey = Guid.NewGuid().ToString();
            _viewModel = toCache;
            bundle.PutString(BundleCacheKey, _currentCacheKey);
        }

        /// <summary>
        /// The cached view model is cleared before the check, so it is returned at most once and a
        /// stale or missing key discards it.
        /// </summary>
        public IMvxViewModel GetAndClear(Bundle bundle)
        {
            var viewModelToReturn = _viewModel;
            _viewModel = null;

            var newCacheKey = bundle?.GetString(BundleCacheKey);
            if (newCacheKey != null
                && newCacheKey == _currentCacheKey
                && viewModelToReturn != null)
            {
                return viewModelToReturn;
            }

            return null;
        }
    }
}
