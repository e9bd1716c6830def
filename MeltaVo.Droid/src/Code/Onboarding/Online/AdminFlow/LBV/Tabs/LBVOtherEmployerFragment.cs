/*
 * Presents a tab page for LBVOtherEmployerSubViewModel as a page of view_pager in the activity
 * hosting LBVTabBarViewModel; the Register name is the Java class name Android uses to create it.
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

[Register("meltavo.droid.code.onboarding.online.adminflow.lbv.tabs.LBVOtherEmployerFragment")]
[MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.view_pager, ActivityHostViewModelType = typeof(LBVTabBarViewModel))]
public class LBVOtherEmployerFragment : BaseTabFragment<LBVOtherEmployerSubViewModel>
{
    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        // The view the base returns is not used; the page's view is the one inflated below.
        base.OnCreateView(inflater, container, savedInstanceState);
        this.EnsureBindingContextIsSet();

        return this.BindingInflate(Resource.Layout.fragment_otherEmployer, null);
    }
}
