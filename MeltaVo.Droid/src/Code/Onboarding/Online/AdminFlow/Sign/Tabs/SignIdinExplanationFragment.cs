/*
 * Shows the explanation tab of the sign flow: it inflates a bound layout and, while it is the
 * visible tab, hands its root view to the host SignTabBarActivity for the header scroll effect. It
 * declares no bindings in code and holds no loader state.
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
    [Register("meltavo.droid.code.onboarding.online.adminflow.sign.tabs.SignIdinExplanationFragment")]
    [MvxViewPagerFragmentPresentation(
        ViewPagerResourceId = Resource.Id.activity_sign_tab_bar_view_pager,
        ActivityHostViewModelType = typeof(SignTabBarViewModel))]
    public class SignIdinExplanationFragment : BaseTabFragment<SignIdinExplanationViewModel>
    {
        bool _hasSetScroll;
        View _rootView;
        public override View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The binding context must be set before BindingInflate so the bindings declared in
            // the layout attach to SignIdinExplanationViewModel.
            this.EnsureBindingContextIsSet();
            _rootView = this.BindingInflate(MeltaVo.Droid.Resource.Layout.sign_idin_explanation_fragment, null);

            SetBehaviour();
            SetScroll();

            return _rootView;
        }

        void SetBehaviour() { }

        public override void SetMenuVisibility(bool menuVisible)
        {
            // The pager toggles menu visibility when tabs change, so running SetScroll again here
            // lets the newly visible tab take over the header scroll effect.
            base.SetMenuVisibility(menuVisible);
            SetScroll();
        }

        void SetScroll()
        {
            // Hidden tabs return early. A null activity, as when the fragment is detached, also
            // skips the hook.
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
            return Activity as SignTabBarActivity;
        }
    }
}
