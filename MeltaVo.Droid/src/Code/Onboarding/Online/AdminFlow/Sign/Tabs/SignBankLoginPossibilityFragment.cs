/*
 * Shows one tab of the sign flow's tab bar and reports to the host activity's blocking loader
 * whether the view model's loader task is still running. OnCreateView sets up the binding context,
 * inflates the bound layout, binds the loader flag and then hooks the header scroll effect.
 * SetMenuVisibility repeats the scroll hook each time the pager changes which tab is visible.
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
    [Register("meltavo.droid.code.onboarding.preboarding.tabs.SignBankLoginPossibilityFragment")]
    [MvxViewPagerFragmentPresentation(
        ViewPagerResourceId = Resource.Id.activity_sign_tab_bar_view_pager,
        ActivityHostViewModelType = typeof(SignTabBarViewModel))]
    public class SignBankLoginPossibilityFragment : BaseTabFragment<SignBankLoginPossibilityViewModel>
    {
        View _rootView;
        bool _loadingNotCompleted;
        /// <summary>
        /// Bound to LoaderTask.IsNotCompleted, and each change forwards true or false to the
        /// activity's blocking loader, keyed by the view model's name. If the fragment is not
        /// hosted by SignTabBarActivity, or that activity has no presenter, the value is stored but
        /// no request is sent.
        /// </summary>
        public bool LoadingNotCompleted
        {
            get => _loadingNotCompleted;
            set
            {
                _loadingNotCompleted = value;
                GetTabBarActivity()?.BlockingLoaderPresenter?.Request(_loadingNotCompleted, nameof(SignBankLoginPossibilityViewModel));
            }
        }

        public override View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The binding context must exist before BindingInflate, otherwise the bindings
            // declared in the layout have no view model to attach to.
            this.EnsureBindingContextIsSet();
            _rootView = this.BindingInflate(MeltaVo.Droid.Resource.Layout.sign_bank_login_fragment, null);

            SetDataBinding();
            SetScroll();

            return _rootView;
        }

        void SetDataBinding()
        {
            MvxFluentBindingDescriptionSet<SignBankLoginPossibilityFragment, SignBankLoginPossibilityViewModel> set = this.CreateBindingSet<SignBankLoginPossibilityFragment, SignBankLoginPossibilityViewModel>();

            set.Bind(this).For(p => p.LoadingNotCompleted).To(vm => vm.LoaderTask.IsNotCompleted);

            set.Apply();
        }

        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            SetScroll();
        }

        void SetScroll()
        {
            // Only the tab the pager marks as visible attaches its root view to the header scroll
            // effect, so hidden neighbouring tabs do not take over the header.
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
