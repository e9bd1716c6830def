/*
 * Shows the terms-of-use tab inside the view pager of the preboarding tab bar activity. Its only
 * code binding links the view model's LoaderTask.IsNotCompleted to LoadingNotCompleted. That
 * property asks the host activity's shared blocking loader presenter to show or hide the loader.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MeltaVo.Core.Code.Onboarding.Preboarding.Tabs;
using MeltaVo.Core.Code.Onboarding.Preboarding.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Onboarding.Preboarding.TabBar;
using MeltaVo.Droid.Source.Layouts;

namespace MeltaVo.Droid.Code.Onboarding.Preboarding.Tabs
{
    [Register("meltavo.droid.code.onboarding.preboarding.tabs.PreboardingTermsFragment")]
    [MvxViewPagerFragmentPresentation(
            ViewPagerResourceId = Resource.Id.preboardingTabbarController,
            ActivityHostViewModelType = typeof(PreboardingTabBarViewModel)
        )]
    public class PreboardingTermsFragment : BaseTabFragment<PreboardingTermsViewModel>
    {
        private View _rootView;
        private bool _loadingNotCompleted;

        public bool LoadingNotCompleted
        {
            get => _loadingNotCompleted;
            set
            {
                _loadingNotCompleted = value;

                // If the fragment is not attached to a PreboardingTabBarActivity, the cast yields
                // null and the state is only stored.
                var activity = Activity as PreboardingTabBarActivity;
                if (activity != null)
                {
                    // Passes nameof(PreboardingTermsViewModel) as the key, which differs from the
                    // key the country tab uses on the same presenter.
                    activity.BlockingLoaderPresenter?.Request(_loadingNotCompleted, nameof(PreboardingTermsViewModel));
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            this.EnsureBindingContextIsSet();

            _rootView = this.BindingInflate(Resource.Layout.view_preboarding_termsofuse, null);

            // Applied after inflation, once the binding context is in place. Applying the binding
            // pushes the task's current state straight into LoadingNotCompleted.
            SetDataBinding();

            return _rootView;
        }

        private void SetDataBinding()
        {
            var bindingSet = this.CreateBindingSet<PreboardingTermsFragment, PreboardingTermsViewModel>();
            bindingSet.Bind(this).For(p => p.LoadingNotCompleted).To(vm => vm.LoaderTask.IsNotCompleted);
            bindingSet.Apply();
        }
    }
}
