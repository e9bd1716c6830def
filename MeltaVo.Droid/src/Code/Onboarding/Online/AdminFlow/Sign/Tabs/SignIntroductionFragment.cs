/*
 * Shows the introduction tab of the sign flow. OnCreateView sets the binding context, inflates the
 * bound introduction layout and, if this tab is the visible one, attaches the root view to the
 * host activity's header scroll effect. SetMenuVisibility repeats that check whenever the pager
 * changes the visible tab.
 */
using Android.OS;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MeltaVo.Droid.Code.Common.TabBar;
using MileFen.Droid.Source.Molecules.ListViews;
using MvvmCross.Platforms.Android.Views.Fragments;
using MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.Sign.TabBar;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MeltaVo.Core.Code.Onboarding.Common;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.Sign.TabBar;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.Sign.Tabs;
using MeltaVo.Droid.Code.Onboarding.Preboarding.Tabs;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.Loaders;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.Sign.Tabs
{
    [Register("meltavo.droid.code.onboarding.online.adminflow.sign.tabs.SignIntroductionFragment")]
    [MvxViewPagerFragmentPresentation(
        ViewPagerResourceId = Resource.Id.activity_sign_tab_bar_view_pager,
        ActivityHostViewModelType = typeof(SignTabBarViewModel))]
    public class SignIntroductionFragment : BaseTabFragment<SignIntroductionViewModel>
    {
        View _rootView;
        bool _hasSetScroll;
        public override View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            this.EnsureBindingContextIsSet();
            // Inflated without a parent. The returned view becomes the fragment's content and is
            // the same view later handed to the header scroll effect.
            _rootView = this.BindingInflate(MeltaVo.Droid.Resource.Layout.sign_introduction_fragment, null);

            SetScroll();

            return _rootView;
        }

        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            SetScroll();
        }

        void SetScroll()
        {
            // Both callers pass through this guard, so only the visible tab registers its view.
            // The call from OnCreateView covers visibility that was set before the view existed.
            if (!IsMenuVisible)
            {
                return;
            }

            var activity = GetTabBarActivity();

            if (activity != null)
            {
                activity.AddScrollEffectToHeaderContent(_rootView);
            }
        }

        SignTabBarActivity GetTabBarActivity()
        {
            // Returns null when the fragment is detached or hosted elsewhere, and SetScroll then
            // does nothing.
            return Activity as SignTabBarActivity;
        }

    }
}
