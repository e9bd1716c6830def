/*
 * Hosts a three-tab finance screen whose pages are payments, payslips and annual statements, each
 * built from a sub-view-model of the bound FinanceSubViewModel. The tab order set in
 * GetViewPagerFragments is relied on by index elsewhere: the initial-tab mapping and the payslip
 * filter message both treat tab 1 as payslips. Page switches and the initial selection both go
 * through StartLoadingDataForCurrentPageIfNeeded, which asks the visible page to load its data. A
 * help icon in the activity header opens a quick-support dialog through view-model commands and
 * events. Those handlers are attached in OnResume and detached in OnPause, so they are never
 * doubled.
 */
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using AndroidX.Fragment.App;
using AndroidX.Core.Content;
using Android.Util;
using Android.Views;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.SubViewModels.Finance;
using MeltaVo.Core.Utils;
using MeltaVo.Droid.Source.Base.MvxFragments;
using MeltaVo.Droid.Source.Base.MvxFragments.Paged;
using MeltaVo.Droid.Source.Fragments.Finance.TabFragments;
using MeltaVo.Droid.Source.Layouts.Dialogs;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Widgets;
using System;
using System.Collections.Generic;
using MvvmCross.Binding.BindingContext;
using MeltaVo.Core.ViewModels.Main;

namespace MeltaVo.Droid.Source.Fragments.Finance
{
    [Register("meltavo.droid.source.fragments.finance.FinanceFragment")]
    [MvxFragmentPresentation(
        typeof(MainViewModel),
        Resource.Id.mh_container_content,
        true,
        int.MinValue,
        int.MinValue,
        int.MinValue,
        int.MinValue,
        int.MinValue,
        null, false, null, "", MvxPopBackStack.Inclusive)]
    public class FinanceFragment : MvxBaseTabViewPagerFragment<FinanceSubViewModel>
    {
        private const string RequestParamFinanceTab = "FinanceTab";
        private const string TabPaymentsName = "FinancePayments";
        private const string TabPayslipsName = "FinancePayslips";
        private const string TabAnnualsName = "FinanceAnnuals";

        /// <summary>
        /// Kept so the messenger subscription made in OnCreateView can be unsubscribed and disposed
        /// in OnDestroyView.
        /// </summary>
        private MvxSubscriptionToken _filterMessageToken;
        private AutoSizingHeaderWidgetView _headerView;
        private QuickSupportDialog _quickSupportDialog;
        private PaymentType mInitialTab;

        public override int LayoutResource => Resource.Layout.fragment_finance;

        #region Fragment Lifecycle

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The header is looked up in the activity rather than in RootView, so it lives outside
            // this fragment; the icon and click handler placed on it are removed again in OnPause.
            _headerView = Activity.FindViewById<AutoSizingHeaderWidgetView>(Resource.Id.mh_wdg_header); // Toolbar
            // Each MvxPayslipFilterMessage published on the messenger applies its payment week to
            // the payslips tab and switches to it; the subscription lasts until OnDestroyView.
            _filterMessageToken = DependencyUtils.Resolve<IMvxMessenger>()?.Subscribe<MvxPayslipFilterMessage>(PaymentWeekPayslipFilterClicked);

            SetupQuickSupportDialog();

            var set = this.CreateBindingSet<FinanceFragment, FinanceSubViewModel>();
            // With InitialTab bound, every view-model change of the initial tab runs the setter,
            // which reselects the tab; the explicit SetupInitialTab call below covers the value
            // present at creation.
            set.Bind(this).For(p => p.InitialTab).To(vm => vm.InitialTab);
            set.Apply();

            SetupInitialTab();

            return RootView;
        }

        public PaymentType InitialTab
        {
            get => mInitialTab;
            set
            {
                mInitialTab = value;
                SetupInitialTab();
            }
        }

        /// <summary>
        /// Maps the view model's payment type to a pager index matching the order in
        /// GetViewPagerFragments, e.g. FinancePayslips becomes index 1; any other value leaves the
        /// selection unchanged.
        /// </summary>
        private void SetupInitialTab()
        {
            switch (ViewModel.InitialTab)
            {
                case PaymentType.FinancePayments:
                    SetInitialTab(0);
                    break;
                case PaymentType.FinancePayslips:
                    SetInitialTab(1);
                    break;
                case PaymentType.FinanceAnnuals:
                    SetInitialTab(2);
                    break;
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // The icon is set on every resume because OnPause clears it from the header.
            SetSecondRightHeaderIcon();
            ViewModel.OnOpenQuickSupportCommandSuccess += OnOpenQuickSupportCommandSuccess;
            ViewModel.WillNavigateToSupportView += OnWillSupportToSupportView;
            
            if (_headerView != null)
                _headerView.OnSecondRightButtonClicked += OnSecondRightHeaderButtonClicked;

            if (_quickSupportDialog != null)
                _quickSupportDialog.CloseDialogRequested += OnCloseQuickSupportDialog;
        }

        public override void OnPause()
        {
            base.OnPause();
            ViewModel.OnOpenQuickSupportCommandSuccess -= OnOpenQuickSupportCommandSuccess;
            ViewModel.WillNavigateToSupportView -= OnWillSupportToSupportView;

            if (_headerView != null)
            {
                _headerView.OnSecondRightButtonClicked -= OnSecondRightHeaderButtonClicked;
                // Clearing the icon keeps the help button from staying on the activity header once
                // this fragment is no longer in front.
                _headerView.IconSecondRight = null;
            }

            if (_quickSupportDialog != null)
            {
                _quickSupportDialog.CloseDialogRequested -= OnCloseQuickSupportDialog;
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Permission results go only to the page shown at the moment the result arrives; other
            // pages do not receive them.
            Fragment currentFragment = ViewPagerFragmentAdapter.GetItem(ViewPager.CurrentItem);
            if (currentFragment == null) return;

            currentFragment.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        private void PaymentWeekPayslipFilterClicked(MvxPayslipFilterMessage message)
        {
            // Index 1 is the payslips tab per GetViewPagerFragments; if that item is not a
            // PayslipsFragment the filter is skipped, but the tab still switches.
            PayslipsFragment payslipsFragment = ViewPagerFragmentAdapter.GetItem(1) as PayslipsFragment;
            payslipsFragment?.ApplyPayslipsFilter(message.PaymentWeek);
            SwitchToTab(1);
        }

        private void StartLoadingDataForCurrentPageIfNeeded(int position)
        {
            // Only pages implementing IInitiallyLoadableFragment are asked to load; other pages
            // are ignored.
            var itemFragment = ViewPagerFragmentAdapter.GetItem(position);
            (itemFragment as IInitiallyLoadableFragment)?.LoadInitialDataWhenNecessary();
        }

        public override void OnDestroyView()
        {
            // Ends the subscription made in OnCreateView before the token is disposed and the base
            // teardown runs.
            DependencyUtils.Resolve<IMvxMessenger>()?.Unsubscribe<MvxPayslipFilterMessage>(_filterMessageToken);
            _filterMessageToken?.Dispose();
            base.OnDestroyView();
        }
         
        #endregion

        #region SupportViewModel

        private void SetupQuickSupportDialog()
        {
            _quickSupportDialog = new QuickSupportDialog(Activity);
            // A touch outside does not close the dialog; it closes through CloseDialogRequested,
            // which runs CloseQuickSupportCommand, or when the view model raises
            // WillNavigateToSupportView.
            _quickSupportDialog.SetCanceledOnTouchOutside(false);
        }

        private void SetSecondRightHeaderIcon()
        {
            if (_headerView != null)
            {
                // 16 dp converted to pixels for the current density, e.g. 32 px at density 2.0;
                // the value caps the header icon size.
                var topMargin = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 16, Resources.DisplayMetrics);
                // The icon is tinted with the theme's colorOnPrimary attribute.
                Color primaryColor = ThemeUtilities.ObtainThemeColor(Activity, Resource.Attribute.colorOnPrimary);
                Drawable iconDrawable = ContextCompat.GetDrawable(Activity, Resource.Drawable.baseline_help_24);
                _headerView.MaximumIconSize = topMargin;
                _headerView.IconTint = primaryColor;
                _headerView.IconSecondRight = iconDrawable;
                _headerView.RightIconButtonsWrapper.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Starts the quick-support flow; on success the view model raises
        /// OnOpenQuickSupportCommandSuccess, which shows the dialog with the returned buttons.
        /// </summary>
        protected async void OnSecondRightHeaderButtonClicked(object sender, EventArgs e)
        {
            await ViewModel?.OpenQuickSupportCommand?.ExecuteAsync();
        }

        private void OnWillSupportToSupportView(object sender, EventArgs e)
        {
            _quickSupportDialog?.Dismiss();
        }

        private void OnOpenQuickSupportCommandSuccess(object sender, List<SupportUserReplyButton> buttons)
        {
            // The title is read from the view model when the dialog is shown, and the buttons come
            // from the event arguments.
            _quickSupportDialog?.Show(ViewModel?.QuickSupportTitleText, buttons);
        }

        private void OnCloseQuickSupportDialog(object sender, EventArgs e)
        {
            ViewModel?.CloseQuickSupportCommand?.Execute();
        }

        #endregion

        #region MvxBaseTabViewPagerFragment

        protected override List<MvxPagedFragmentInfo> GetViewPagerFragments()
        {
            List<MvxPagedFragmentInfo> tabs = new List<MvxPagedFragmentInfo>();
            // This order fixes the tab indices: 0 payments, 1 payslips, 2 annual statements;
            // SetupInitialTab and PaymentWeekPayslipFilterClicked depend on it.
            tabs.Add(new MvxPagedFragmentInfo(ViewModel.PaymentsTabTitle, typeof(PaymentsOverviewFragment), ViewModel.PaymentsViewModel));
            tabs.Add(new MvxPagedFragmentInfo(ViewModel.PayslipsTabTitle, typeof(PayslipsFragment), ViewModel.PayslipsViewModel));
            tabs.Add(new MvxPagedFragmentInfo(ViewModel.AnnualsTabTitle, typeof(AnnualStatementsFragment), ViewModel.AnnualStatementsViewModel));
            return tabs;
        }

        protected override ManagableViewPager GetViewPager() { return RootView.FindViewById<ManagableViewPager>(Resource.Id.mp_tabs_viewpager); }

        protected override ViewPagerTabStripWidgetView GetTabStrip() { return RootView.FindViewById<ViewPagerTabStripWidgetView>(Resource.Id.mp_tabs_strip); }

        /// <summary>
        /// Each page becomes a load candidate when it is switched to, and the initially selected
        /// page does so through OnInitialTabSelected below.
        /// </summary>
        protected override void OnPageSwitched(int newPosition)
        {
            StartLoadingDataForCurrentPageIfNeeded(newPosition);
        }

        protected override void OnInitialTabSelected(int index)
        {
            StartLoadingDataForCurrentPageIfNeeded(index);
        }

        #endregion
    }
}
