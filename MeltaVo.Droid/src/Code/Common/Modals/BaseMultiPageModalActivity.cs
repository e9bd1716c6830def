/*
 * Base for modal activities that host tabbed pages. On open it slides the page up and stretches
 * the window to full size, on Finish it plays the reverse slide, and it sets the action-message
 * listener flag in both OnCreate and OnResume, the latter before base.OnResume runs.
 */
using Android.App;
using MvvmCross.Platforms.Android.Views;
using Android.OS;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Common.Modals;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Code.Common.Converters;
using MeltaVo.Droid.Code.Common.TabBar;

namespace MeltaVo.Droid.Code.Common.Modals
{
    public abstract class BaseMultiPageModalActivity<T>
       : BaseTabBarActivity<T> where T : BaseMultiPageModalViewModel
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            OverridePendingTransition(MileFen.Droid.Resource.Animation.slide_in_up, MileFen.Droid.Resource.Animation.slide_out_up);
            // -1 is MATCH_PARENT for both width and height, so the modal covers the whole screen.
            Window.SetLayout(-1, -1);
            ActionMessageBroadcastListenerRegistered = true;
        }

        protected override void OnResume()
        {
            ActionMessageBroadcastListenerRegistered = true;
            base.OnResume();
        }

        public override void Finish()
        {
            base.Finish();
            OverridePendingTransition(MileFen.Droid.Resource.Animation.slide_out_up, MileFen.Droid.Resource.Animation.slide_in_reverse_up);
        }
    }
}
