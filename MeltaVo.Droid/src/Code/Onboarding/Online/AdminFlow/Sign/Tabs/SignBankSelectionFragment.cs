/*
 * Hosts the bank selection tab: it inflates a bound layout, connects a ListView to a
 * SignBankSelectionAdapter, and mirrors two view model tasks, LoaderTask and InitializeTask, onto
 * the host activity's blocking loader. OnCreateView runs these steps in order: binding context,
 * inflation, list lookup and adapter, list behaviour, bindings, then the header scroll hook. The
 * adapter receives the fragment's own binding context, so its cells share that context's inflater
 * holder. OnDestroy detaches the adapter from the list.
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
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.Sign.Tabs;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.Sign.TabBar;
using MeltaVo.Droid.Code.Onboarding.Preboarding.Tabs;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Cards;
using MileFen.Droid.Source.Molecules.Loaders;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.Sign.Tabs
{
    [Register("meltavo.droid.code.onboarding.preboarding.tabs.SignBankSelectionFragment")]
    [MvxViewPagerFragmentPresentation(
        ViewPagerResourceId = Resource.Id.activity_sign_tab_bar_view_pager,
        ActivityHostViewModelType = typeof(SignTabBarViewModel))]
    public class SignBankSelectionFragment : BaseTabFragment<SignBankSelectionViewModel>
    {
        View _rootView;
        ListView _listView;
        SignBankSelectionAdapter _adapter;

        bool _loaderTaskNotCompleted;
        /// <summary>
        /// Bound to LoaderTask.IsNotCompleted. The request key joins the view model name with this
        /// property's name, so it differs from the key used by InitializeTaskNotCompleted, and the
        /// two tasks send separate requests.
        /// </summary>
        public bool LoaderTaskNotCompleted
        {
            get => _loaderTaskNotCompleted;
            set
            {
                _loaderTaskNotCompleted = value;
                (Activity as SignTabBarActivity)?.BlockingLoaderPresenter?.Request(_loaderTaskNotCompleted, nameof(SignBankSelectionViewModel) + nameof(LoaderTaskNotCompleted));
            }
        }

        bool _initializeTaskNotCompleted;
        /// <summary>
        /// Works the same way for InitializeTask.IsNotCompleted, with its own key built from the
        /// view model name and this property's name.
        /// </summary>
        public bool InitializeTaskNotCompleted
        {
            get => _initializeTaskNotCompleted;
            set
            {
                _initializeTaskNotCompleted = value;
                (Activity as SignTabBarActivity)?.BlockingLoaderPresenter?.Request(_initializeTaskNotCompleted, nameof(SignBankSelectionViewModel) + nameof(InitializeTaskNotCompleted));
            }
        }

        public override View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            this.EnsureBindingContextIsSet();
            _rootView = this.BindingInflate(MeltaVo.Droid.Resource.Layout.sign_bank_selection_fragment, null);

            _listView = _rootView.FindViewById<ListView>(Resource.Id.listView);
            _adapter = new SignBankSelectionAdapter(BindingContext as IMvxAndroidBindingContext);
            _listView.Adapter = _adapter;

            SetBehaviour();
            SetDataBinding();
            SetScroll();

            return _rootView;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (_listView != null)
            {
                // Clearing the adapter drops the list's reference to it when the fragment is
                // destroyed. The null check covers a fragment whose view was never created.
                _listView.Adapter = null;
            }
        }

        void SetBehaviour()
        {
            // Makes a plain, static list: no dividers, no pull to refresh, no item spacing and no
            // overscroll glow.
            _listView.ShowDivider = false;
            _listView.EnablePullToRefresh = false;

            _listView.Spacing = 0;
            _listView.OverScrollMode = OverScrollMode.Never;
        }

        void SetDataBinding()
        {
            MvxFluentBindingDescriptionSet<SignBankSelectionFragment, SignBankSelectionViewModel> set = this.CreateBindingSet<SignBankSelectionFragment, SignBankSelectionViewModel>();

            set.Bind(this).For(p => p.LoaderTaskNotCompleted).To(vm => vm.LoaderTask.IsNotCompleted);
            set.Bind(this).For(p => p.InitializeTaskNotCompleted).To(vm => vm.InitializeTask.IsNotCompleted);

            set.Apply();
        }

        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            SetScroll();
        }

        void SetScroll()
        {
            // Called from both OnCreateView and SetMenuVisibility. Only the visible tab attaches
            // its root view to the header scroll effect, and the call from OnCreateView covers a
            // tab that became visible before its view existed.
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
