/*
 * Hosts the finance tab inside the main view. A top tab bar with three text toggle buttons goes
 * with a ViewPager held by the base class, and a quick-support dialog and a blocking loader
 * reflect the view model's support state. OnCreateView inflates the layout, creates the loader
 * presenter once, builds the tab buttons, applies the bindings and creates the dialog, in that
 * order. While the fragment is resumed, it listens to the view model's quick-support events to
 * show or dismiss the dialog, and to the dialog's close request to run the view model's close
 * command.
 */
using Android.OS;
using Android.Views;
using AndroidX.ViewPager.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.TabBars;
using MileFen.Droid.Source.Molecules.ToggleButtons.TextToggleButtons;
using MeltaVo.Core.Code.Finances.FinancesTabBar;
using MeltaVo.Core.Code.Main;
using MeltaVo.Core.Model.Support;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Source.Layouts.Dialogs;
using System.Collections.Generic;

namespace MeltaVo.Droid.Code.Finance.FinanceTabBar
{
    /// <summary>
    /// Presented in the content_frame container of the view for MainViewModel.
    /// </summary>
    [MvvmCross.Platforms.Android.Presenters.Attributes.MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [global::Android.Runtime.Register("meltavo.droid.code.finance.financetabbar.FinanceTabFragment")]
    public class FinanceTabFragment : BaseTabBarFragment<FinancesTabBarSubViewModel>
    {
        private View _rootView;

        private TabBar _topTabBar;
        private TextToggleButton _paymentsTextToggleButton;
        private TextToggleButton _payslipsTextToggleButton;
        private TextToggleButton _annualStatementTextToggleButton;

        private QuickSupportDialog _quickSupportDialog;

        private IBlockingLoaderPresenter _blockingLoaderPresenter;
        /// <summary>
        /// Set by binding from LoadingQuickSupportTask.IsNotCompleted. Each change asks the
        /// presenter to show (true) or hide (false) the loader under the key LoadingQuickSupport.
        /// If the presenter does not exist yet, the request is skipped but the value is still
        /// stored.
        /// </summary>
        private bool _loadingQuickSupportNotCompleted;
        public bool LoadingQuickSupportNotCompleted
        {
            get => _loadingQuickSupportNotCompleted;
            set
            {
                _loadingQuickSupportNotCompleted = value;
                _blockingLoaderPresenter?.Request(_loadingQuickSupportNotCompleted, "LoadingQuickSupport");
            }
        }

        // Lifecycle
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The binding context has to exist before BindingInflate, which uses it to attach the
            // layout's bindings.
            this.EnsureBindingContextIsSet();
            _rootView = this.BindingInflate(Resource.Layout.OC_FinanceTabFragment, null);

            ViewPager = _rootView.FindViewById<ViewPager>(Resource.Id.finances_view_pager);

            // The presenter is created only once per fragment instance, so a recreated view keeps
            // the same presenter; the factory lambda reads this.Context when it runs, not when the
            // presenter is made.
            if (_blockingLoaderPresenter is null)
            {
                _blockingLoaderPresenter = new BlockingLoaderPresenter(() => new BlockingLoader(this.Context));
            }
            // The tab buttons are built before SetDataBinding because the bindings target them.
            // The presenter above also exists before binding, so the first loading value reaches
            // it.
            ConstructTopTabBar();
            SetDataBinding();

            // The dialog is created here, and OnResume, which runs after this, attaches its close
            // handler.
            SetupQuickSupportDialog();

            return _rootView;
        }

        public override void OnResume()
        {
            base.OnResume();

            // These subscriptions are paired with removals in OnPause, so each handler is attached
            // at most once while the fragment is resumed.
            ViewModel.OnOpenQuickSupportCommandSuccess += OnOpenQuickSupportCommandSuccess;
            ViewModel.WillNavigateToSupportView += OnWillSupportToSupportView;

            // The null check skips the dialog subscription if SetupQuickSupportDialog has not run.
            if (_quickSupportDialog != null)
            {
                _quickSupportDialog.CloseDialogRequested += OnCloseQuickSupportDialog;
            }
        }

        public override void OnPause()
        {
            base.OnPause();

            ViewModel.OnOpenQuickSupportCommandSuccess -= OnOpenQuickSupportCommandSuccess;
            ViewModel.WillNavigateToSupportView -= OnWillSupportToSupportView;

            if (_quickSupportDialog != null)
            {
                _quickSupportDialog.CloseDialogRequested -= OnCloseQuickSupportDialog;
            }
        }

        // Construction
        private void ConstructTopTabBar()
        {
            // Buttons are added in the order payments, payslips, annual statement, and the tab bar
            // receives them as that list.
            List<MileFen.Core.Definitions.Molecules.ToggleButtons.IToggleButton> toggleButtons = new List<MileFen.Core.Definitions.Molecules.ToggleButtons.IToggleButton>();

            _paymentsTextToggleButton = new TextToggleButton(this.Context);
            toggleButtons.Add(_paymentsTextToggleButton);

            _payslipsTextToggleButton = new TextToggleButton(this.Context);
            toggleButtons.Add(_payslipsTextToggleButton);

            _annualStatementTextToggleButton = new TextToggleButton(this.Context);
            toggleButtons.Add(_annualStatementTextToggleButton);

            _topTabBar = _rootView.FindViewById<TabBar>(Resource.Id.FinanceTab_TopTabBar);
            _topTabBar.SetToggleButtons(toggleButtons);
        }

        private void SetDataBinding()
        {
            var financeTabBinding = this.CreateBindingSet<FinanceTabFragment, FinancesTabBarSubViewModel>();

            // Checked and unchecked text are bound to the same title, so a tab's label stays the
            // same whether or not it is selected.
            financeTabBinding.Bind(_paymentsTextToggleButton)
                             .For(v => v.TextChecked)
                             .To(vm => vm.PaymentsTabTitle);

            financeTabBinding.Bind(_paymentsTextToggleButton)
                             .For(v => v.TextUnchecked)
                             .To(vm => vm.PaymentsTabTitle);

            financeTabBinding.Bind(_payslipsTextToggleButton)
                             .For(v => v.TextChecked)
                             .To(vm => vm.PayslipsTabTitle);

            financeTabBinding.Bind(_payslipsTextToggleButton)
                             .For(v => v.TextUnchecked)
                             .To(vm => vm.PayslipsTabTitle);

            financeTabBinding.Bind(_annualStatementTextToggleButton)
                             .For(v => v.TextChecked)
                             .To(vm => vm.AnnualStatementsTabTitle);

            financeTabBinding.Bind(_annualStatementTextToggleButton)
                             .For(v => v.TextUnchecked)
                             .To(vm => vm.AnnualStatementsTabTitle);

            // The tab bar's current index follows the view model's CurrentIndex.
            financeTabBinding.Bind(_topTabBar)
                             .For(v => v.CurrentIndex)
                             .To(vm => vm.CurrentIndex);

            // The binding path goes through the task object, so the loader follows that task's
            // completion state.
            financeTabBinding.Bind(this)
                             .For(v => v.LoadingQuickSupportNotCompleted)
                             .To(vm => vm.LoadingQuickSupportTask.IsNotCompleted);

            financeTabBinding.Apply();
        }

        private void SetupQuickSupportDialog()
        {
            _quickSupportDialog = new QuickSupportDialog(this.Activity);
            // Touches outside do not cancel the dialog, so it closes through its own close
            // request, handled by OnCloseQuickSupportDialog, or through a dismissal from code.
            _quickSupportDialog.SetCanceledOnTouchOutside(false);
        }

        // Events
        void OnWillSupportToSupportView(object sender, System.EventArgs e)
        {
            // The dialog is dismissed when the view model announces navigation to the support
            // view.
            _quickSupportDialog?.Dismiss();
        }

        private void OnOpenQuickSupportCommandSuccess(object sender, List<SupportUserReplyButton> buttons)
        {
            // Shows the dialog with the view model's title text and the reply buttons carried by
            // the event.
            _quickSupportDialog?.Show(ViewModel?.QuickSupportTitleText, buttons);
        }

        private void OnCloseQuickSupportDialog(object sender, System.EventArgs e)
        {
            // The close request is forwarded to the view model's command; the dialog itself is not
            // dismissed here.
            ViewModel?.CloseQuickSupportCommand?.ExecuteAsync(null);
        }
    }
}
