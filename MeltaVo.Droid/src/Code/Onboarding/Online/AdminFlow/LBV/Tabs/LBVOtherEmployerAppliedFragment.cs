/*
 * Shows a tab page bound to LBVOtherEmployerAppliedSubViewModel inside the view pager of the
 * activity that hosts LBVTabBarViewModel, and inflates its layout through MvvmCross data binding.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.LBV.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.LBV.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.LBV.Tabs;

[Register("meltavo.droid.code.onboarding.online.adminflow.lbv.tabs.LBVOtherEmployerAppliedFragment")]
[MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.view_pager, ActivityHostViewModelType = typeof(LBVTabBarViewModel))]
public class LBVOtherEmployerAppliedFragment : BaseTabFragment<LBVOtherEmployerAppliedSubViewModel>
{
    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        base.OnCreateView(inflater, container, savedInstanceState);
        // The binding context must exist before BindingInflate, which resolves the layout's
        // bindings against it.
        this.EnsureBindingContextIsSet();

        // Passing null as the root leaves attaching the view to the pager, so container is not
        // used here.
        return this.BindingInflate(Resource.Layout.fragment_otherEmployerApplied, null);
    }
}
