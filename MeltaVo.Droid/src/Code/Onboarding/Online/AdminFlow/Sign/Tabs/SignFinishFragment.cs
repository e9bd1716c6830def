/*
 * Hosts the final tab of the sign flow. OnCreateView prepares the binding context, inflates the
 * bound finish layout, binds the view model's ShowBlockingLoader flag and hooks the header scroll
 * effect. The blocking loader here follows a view model flag rather than a task's completion
 * state.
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
    [Register("meltavo.droid.code.onboarding.online.adminflow.sign.tabs.SignFinishFragment")]
    [MvxViewPagerFragmentPresentation(
        ViewPagerResourceId = Resource.Id.activity_sign_tab_bar_view_pager,
        ActivityHostViewModelType = typeof(SignTabBarViewModel))]
    public class SignFinishFragment : BaseTabFragment<SignFinishSubViewModel>
    {
        View _rootView;
        bool _loaderTaskNotCompleted;
        /// <summary>
        /// Receives ShowBlockingLoader from the view model and forwards each value to the
        /// activity's blocking loader, keyed by the view model's name. Nothing is sent when the
        /// host is not SignTabBarActivity or has no presenter.
        /// </summary>
        public bool LoaderTaskNotCompleted
        {
            get => _loaderTaskNotCompleted;
            set
            {
                _loaderTaskNotCompleted = value;
                GetTabBarActivity()?.BlockingLoaderPresenter?.Request(_loaderTaskNotCompleted, nameof(SignFinishSubViewModel));
            }
        }

        public override View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // EnsureBindingContextIsSet must come before BindingInflate so the layout's bindings
            // can reach SignFinishSubViewModel.
            this.EnsureBindingContextIsSet();
            _rootView = this.BindingInflate(MeltaVo.Droid.Resource.Layout.sign_finish_fragment, null);

            SetBehaviour();
            SetDataBinding();
            SetScroll();

            return _rootView;
        }

        void SetBehaviour() { }

        void SetDataBinding()
        {
            MvxFluentBindingDescriptionSet<SignFinishFragment, SignFinishSubViewModel> set = this.CreateBindingSet<SignFinishFragment, SignFinishSubViewModel>();

            set.Bind(this).For(p => p.LoaderTaskNotCompleted).To(vm => vm.ShowBlockingLoader);

            set.Apply();
        }

        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            SetScroll();
        }

        void SetScroll()
        {
            // Only the visible tab registers with the header scroll effect. SetMenuVisibility
            // calls this again when the pager changes the visible tab, and the call in
            // OnCreateView handles a tab that is already visible when its view is built.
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
            // Returns null when the fragment is detached or hosted by another activity, and each
            // caller checks for that.
            return Activity as SignTabBarActivity;
        }

    }
}
