/*
 * Shows the first explanation tab of selfie verification inside the host activity's pager, and
 * mirrors its view model's loader task onto the activity's shared blocking loader. The view is
 * inflated with bindings, and then a single binding pushes the task's not-completed state into
 * LoadingNotCompleted.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Droid.Source.Common.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.SelfieVerification.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.SelfieVerification.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.IDFlow.SelfieVerification.TabBar;

namespace MeltaVo.Droid.Code.Onboarding.Online.IDFlow.SelfieVerification.Tabs
{
    [Register("meltavo.droid.code.onboarding.online.idflow.selfieverification.tabs.SelfieVerificationExplanationPartOneFragment")]
    [MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.lockable_view_pager_tabbar_container, ActivityHostViewModelType = typeof(SelfieVerificationTabBarViewModel))]
    public class SelfieVerificationExplanationPartOneFragment : BaseTabFragment<SelfieVerificationExplanationPartOneViewModel>
    {
        private View _rootView;
        private bool _loadingNotCompleted;

        /// <summary>
        /// Stores the flag even when the fragment is not attached to a
        /// SelfieVerificationTabBarActivity, but passes it to the shared presenter only in that
        /// case. The key is the view model's type name, which keeps it apart from the activity's
        /// quick-support key and from the other tabs.
        /// </summary>
        public bool LoadingNotCompleted
        {
            get => _loadingNotCompleted;
            set
            {
                _loadingNotCompleted = value;

                if (Activity is SelfieVerificationTabBarActivity activity)
                {
                    activity.BlockingLoaderPresenter?.Request(_loadingNotCompleted, nameof(SelfieVerificationExplanationPartOneViewModel));
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The binding context must exist before BindingInflate and CreateBindingSet use it.
            this.EnsureBindingContextIsSet();

            // Inflated without a parent view; the fragment host attaches the returned view.
            _rootView = this.BindingInflate(Resource.Layout.screen_issuerapp_online_idflow_selfieverification_tab_explanation_part_one, null);

            SetDataBinding();

            return _rootView;
        }

        private void SetDataBinding()
        {
            var set = this.CreateBindingSet<SelfieVerificationExplanationPartOneFragment, SelfieVerificationExplanationPartOneViewModel>();

            set.Bind(this)
                .For(p => p.LoadingNotCompleted)
                .To(vm => vm.LoaderTask.IsNotCompleted);

            set.Apply();
        }
    }
}
