/*
 * Shows the apply page as one tab of the LBV tab bar: the presentation attribute puts it into the
 * view pager of the activity hosting LBVTabBarViewModel, and OnCreateView inflates lbv_apply_page
 * with bindings to LBVApplySubViewModel.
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

/// <summary>
/// Asks whether the tax credit is to be applied here (yes or no).
/// </summary>
[Register("meltavo.droid.code.onboarding.online.adminflow.lbv.tabs.LBVApplyFragment")]
[MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.view_pager, ActivityHostViewModelType = typeof(LBVTabBarViewModel))]
public class LBVApplyFragment : BaseTabFragment<LBVApplySubViewModel>
{
    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        base.OnCreateView(inflater, container, savedInstanceState);
        // The binding context must exist before BindingInflate, so that the layout's bindings get
        // the view model.
        this.EnsureBindingContextIsSet();

        return this.BindingInflate(Resource.Layout.lbv_apply_page, null);
    }
}
