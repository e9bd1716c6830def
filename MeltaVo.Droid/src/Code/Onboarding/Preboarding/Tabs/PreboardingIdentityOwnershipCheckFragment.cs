/*
 * Supplies the identity ownership check tab of the preboarding flow. Its attributes place it in
 * the view pager preboardingTabbarController, inside the activity that hosts
 * PreboardingTabBarViewModel. The view comes from fragment_preboarding_identity_ownership_check,
 * inflated with bindings against PreboardingIdentityOwnershipCheckViewModel.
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
    [Register("meltavo.droid.code.onboarding.preboarding.tabs.PreboardingIdentityOwnershipCheckFragment")]
    [MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.preboardingTabbarController,
                                      ActivityHostViewModelType = typeof(PreboardingTabBarViewModel))]
    public class PreboardingIdentityOwnershipCheckFragment : BaseTabFragment<PreboardingIdentityOwnershipCheckViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The binding context must be set before BindingInflate so that the layout's bindings
            // have a context to use.
            this.EnsureBindingContextIsSet();

            // Uses a null root, and the inflated view is returned without being kept in a field.
            return this.BindingInflate(Resource.Layout.fragment_preboarding_identity_ownership_check, null);
        }
    }
}
