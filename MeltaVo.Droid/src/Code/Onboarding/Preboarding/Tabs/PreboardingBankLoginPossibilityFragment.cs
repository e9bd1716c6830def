/*
 * Supplies one tab page of the preboarding flow. Its attributes place it in the view pager
 * preboardingTabbarController, inside the activity that hosts PreboardingTabBarViewModel.
 * OnCreateView only inflates fragment_preboarding_bank_login_possibility with MvvmCross bindings.
 * The content and behaviour therefore come from that layout and from
 * PreboardingBankLoginPossibilityViewModel.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Core.Code.Onboarding.Preboarding.Tabs;
using MeltaVo.Core.Code.Onboarding.Preboarding.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MeltaVo.Droid.Code.Onboarding.Preboarding.Tabs
{
    [Register("meltavo.droid.code.onboarding.preboarding.tabs.PreboardingBankLoginPossibilityFragment")]
    [MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.preboardingTabbarController,
                                      ActivityHostViewModelType = typeof(PreboardingTabBarViewModel))]
    public class PreboardingBankLoginPossibilityFragment : BaseTabFragment<PreboardingBankLoginPossibilityViewModel> {

        private View _rootView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The binding context must exist before BindingInflate, which applies the layout's
            // bindings against it.
            this.EnsureBindingContextIsSet();

            // Inflated with a null root, so the view is not attached here; the fragment's
            // container receives the view once it is returned.
            _rootView = this.BindingInflate(Resource.Layout.fragment_preboarding_bank_login_possibility, null);

            return _rootView;
        }
    }
}
