/*
 * Supplies one page of a view pager hosted by the LBV tab bar view model, inflating a bound layout
 * for its sub view model and adding no other behaviour.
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
/// First page of the LBV tab bar: what the tax credit is, a link to the tax authority and continue.
/// </summary>
[Register("meltavo.droid.code.onboarding.online.adminflow.lbv.tabs.LBVIntroductionFragment")]
[MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.view_pager, ActivityHostViewModelType = typeof(LBVTabBarViewModel))]
public class LBVIntroductionFragment : BaseTabFragment<LBVIntroductionSubViewModel>
{
    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
        base.OnCreateView(inflater, container, savedInstanceState);
        // The binding context has to be in place before BindingInflate, which binds the inflated
        // views through it.
        this.EnsureBindingContextIsSet();

        // With a null parent the layout is not attached here; the fragment host adds the returned
        // view to the pager.
        return this.BindingInflate(Resource.Layout.lbv_introduction_page, null);
    }
}
