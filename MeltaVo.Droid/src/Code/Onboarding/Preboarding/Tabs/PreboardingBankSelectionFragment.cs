/*
 * Shows the bank selection tab of the preboarding pager. It inflates
 * fragment_preboarding_bank_selection with bindings, attaches a PreboardingBankSelectionAdapter to
 * the list view, and binds a blocking loader to two of the view model's tasks. A tap on the
 * explanation text runs BankExplanationTextClickCommand. OnCreateView creates the adapter and
 * subscribes the click handler; OnDestroy detaches the adapter and removes that handler.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Onboarding.Preboarding;
using MeltaVo.Core.Code.Onboarding.Preboarding.Tabs;
using MeltaVo.Core.Code.Onboarding.Preboarding.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MeltaVo.Droid.Code.Onboarding.Preboarding.Tabs {
    [Register("meltavo.droid.code.onboarding.preboarding.tabs.PreboardingBankSelectionFragment")]
    [MvxViewPagerFragmentPresentation(ViewPagerResourceId = Resource.Id.preboardingTabbarController,
                                      ActivityHostViewModelType = typeof(PreboardingTabBarViewModel))]
    public class PreboardingBankSelectionFragment : BaseTabFragment<PreboardingBankSelectionViewModel> {

        private View _rootView;

        private BodyMTextField _bankExplanationTextfield;
        private ListView _listView;

        private PreboardingBankSelectionAdapter _adapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Needed before BindingInflate and before the adapter is built, since the adapter
            // takes this BindingContext cast with as to IMvxAndroidBindingContext; any other type
            // would reach the adapter as null.
            this.EnsureBindingContextIsSet();

            _rootView = this.BindingInflate(Resource.Layout.fragment_preboarding_bank_selection, null);

            _bankExplanationTextfield = _rootView.FindViewById<BodyMTextField>(Resource.Id.bank_explanation_text);
            _listView = _rootView.FindViewById<ListView>(Resource.Id.list_view);

            _adapter = new PreboardingBankSelectionAdapter(BindingContext as IMvxAndroidBindingContext);
            _listView.Adapter = _adapter;

            // Both methods run only after the views are found and the adapter is set.
            SetBehaviour();
            SetDataBinding();

            // Subscribed here and removed in OnDestroy, so the two places must stay paired.
            _bankExplanationTextfield.Click += OnBankExplanationClick;

            return _rootView;
        }

        public override void OnDestroy() {
            base.OnDestroy();

            // These null checks cover a fragment destroyed before OnCreateView assigned the
            // fields.
            if (_listView != null) {
                _listView.Adapter = null;
            }

            if (_bankExplanationTextfield != null) {
                // Removing the handler drops the text field's reference to this fragment's method.
                _bankExplanationTextfield.Click -= OnBankExplanationClick;
            }
        }

        private void SetBehaviour() {
            // The rows are shown without dividers, pull-to-refresh, spacing between them, or an
            // overscroll effect.
            _listView.ShowDivider = false;
            _listView.EnablePullToRefresh = false;
            _listView.Spacing = 0;
            _listView.OverScrollMode = OverScrollMode.Never;
        }

        private void SetDataBinding() {
            // The loader is created on the hosting Activity, not on the fragment's view.
            BlockingLoader loader = new BlockingLoader(Activity);

            var set = this.CreateBindingSet<PreboardingBankSelectionFragment, PreboardingBankSelectionViewModel>();

            // Both tasks are combined into one binding on the Active property, so the loader shows
            // while either LoaderTask or InitializeTask is still running.
            set.Bind(loader).For(p => p.Active).ByCombining("Or",
                vm => vm.LoaderTask.IsNotCompleted,
                vm => vm.InitializeTask.IsNotCompleted);

            set.Apply();
        }

        private void OnBankExplanationClick(object sender, EventArgs e) {
            // Forwards the text field's click to the view model's command.
            ViewModel.BankExplanationTextClickCommand.ExecuteAsync();
        }
    }
}
