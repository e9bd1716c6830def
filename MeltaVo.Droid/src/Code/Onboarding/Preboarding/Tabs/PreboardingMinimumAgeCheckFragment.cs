/*
 * Supplies the minimum age check tab of the preboarding flow. Its attributes place it in the view
 * pager preboardingTabbarController, inside the activity that hosts PreboardingTabBarViewModel.
 * OnCreateView inflates fragment_preboarding_minimum_age_check with bindings against
 * PreboardingMinimumAgeCheckViewModel.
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
    [Register("meltavo.droid.code.onboarding.preboarding.tabs.PreboardingMinimumAgeCheckFragment")]
    [MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.preboardingTabbarController,
                                  ActivityHostViewModelType = typeof(PreboardingTabBarViewModel))]
    public class PreboardingMinimumAgeCheckFragment : BaseTabFragment<PreboardingMinimumAgeCheckViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The binding context has to exist before BindingInflate, which applies the layout's
            // bindings against it.
            this.EnsureBindingContextIsSet();

            // The null root leaves the view unattached; the container receives it once it is
            // returned.
            return this.BindingInflate(Resource.Layout.fragment_preboarding_minimum_age_check, null);
        }
    }
}
