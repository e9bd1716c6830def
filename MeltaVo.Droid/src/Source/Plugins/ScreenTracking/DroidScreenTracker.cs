/*
 * Gives the shared screen tracker its Android view of the current screen. Both public members look
 * up the top activity reported by MvvmCross and read either its class name or its bound view
 * model.
 */
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;
using MeltaVo.Core.Plugins.ScreenTracking;
using MeltaVo.Core.Utils;

namespace MeltaVo.Droid.Source.Plugins.ScreenTracking
{
    public class DroidScreenTracker : Core.Plugins.ScreenTracking.ScreenTracker
    {
        protected override bool ShouldClearModalWhenDisappearing => false;

        public override string GetCurrentClassName()
        {
            return GetTopActivity()?.GetType().Name ?? string.Empty;
        }

        public override IMvxViewModel TryGetCurrentViewModel()
        {
            return GetTopActivity()?.ViewModel;
        }

        /// <summary>
        /// Returns null when the top-activity service can't be resolved or when the activity isn't
        /// an MvxActivity, so callers then get an empty name or a null view model.
        /// </summary>
        private MvxActivity GetTopActivity()
        {
            return DependencyUtils.Resolve<MvvmCross.Platforms.Android.IMvxAndroidCurrentTopActivity>()?.Activity as MvxActivity;
        }
    }
}
