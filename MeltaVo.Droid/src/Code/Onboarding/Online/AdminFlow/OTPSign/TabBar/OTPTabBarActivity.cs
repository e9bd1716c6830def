/*
 * Hosts the OTP signing tabs and their shared header. OnCreate sets the layout, hands the
 * LockableViewPager to the base class, creates the blocking loader presenter that the tabs request
 * through, measures the help button for the action menu after layout, and binds the header's
 * colour, title, images and buttons to the view model. Quick support runs through events: the view
 * model passes reply buttons to show in the dialog, the dialog's close request runs
 * CloseQuickSupportCommand, and an upcoming navigation to the support view dismisses the dialog.
 * These handlers are attached in OnResume and detached in OnPause, so none of them run while the
 * activity is paused.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Common.Tabs;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.OTPSign.TabBar;
using MeltaVo.Core.Model.Support;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Source.Layouts.Dialogs;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.OTPSign.TabBar
{
    /// <summary>
    /// Host of the OTP sign tabs (view pager Resource.Id.pager); the tabs reach its header and
    /// blocking loader. The header's menu offers help (the quick support dialog), contact and close.
    /// </summary>
    [Activity(Label = "OTPTabBarActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class OTPTabBarActivity : BaseTabBarActivity<OTPTabBarViewModel>
    {
        private Header _header;
        private QuickSupportDialog _quickSupportDialog;
        /// <summary>
        /// Shared by the tabs through BlockingLoaderPresenter; each caller passes its own key, such
        /// as LoadingQuickSupport here.
        /// </summary>
        private IBlockingLoaderPresenter _blockingLoaderPresenter;
        private bool _loadingQuickSupportNotCompleted;

        public IBlockingLoaderPresenter BlockingLoaderPresenter => _blockingLoaderPresenter;

        public bool LoadingQuickSupportNotCompleted
        {
            get => _loadingQuickSupportNotCompleted;
            set
            {
                _loadingQuickSupportNotCompleted = value;
                _blockingLoaderPresenter?.Request(_loadingQuickSupportNotCompleted, "LoadingQuickSupport");
            }
        }

        /// <summary>
        /// Tabs pass their root view so that the header reacts to its scrolling; OnPause removes
        /// the effect again.
        /// </summary>
        public void AddScrollEffectToHeaderContent(object listView)
        {
            _header?.AddScrollEffectToHeaderContent(listView);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.otp_tab_bar_activity);
            // The tabs' presentation attribute names the same id, Resource.Id.pager, so the tabs
            // are placed in this pager.
            ViewPager = FindViewById<LockableViewPager>(Resource.Id.pager);
            _header = FindViewById<Header>(Resource.Id.otp_tab_bar_activity_header);
            _blockingLoaderPresenter = new BlockingLoaderPresenter(() => new BlockingLoader(this));
            // Posted so the action menu is placed against the button's laid-out bounds.
            _header.NavigationBar.FirstRightImageButton.Post(() =>
            {
                ViewModel.CoordinatesAndSizeTriggeringView = _header.NavigationBar.FirstRightImageButton.ToRectangleWithAbsolutePositionInPage();
            });
            _quickSupportDialog = new QuickSupportDialog(this);
            // Touching outside doesn't close the dialog. It closes through CloseDialogRequested,
            // which runs the view model's close command.
            _quickSupportDialog.SetCanceledOnTouchOutside(false);

            BindingContext.CreateBindingSet<OTPTabBarActivity, OTPTabBarViewModel>()
                .Bind(_header).For(v => v.BackgroundColor).To(vm => vm.HeaderBackgroundColor)
                .Bind(_header).For(v => v.NavigationBarTitle).To(vm => vm.ScreenTitleText)
                .Bind(_header.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.CloseCommand)
                .Bind(_header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceClose)
                .Bind(_header.NavigationFirstRightImageButton).For(v => v.ClickCommand).To(vm => vm.CommandShowActionMenu)
                .Bind(_header).For(v => v.FirstRightImageButtonResource).To(vm => vm.ImageResourceHelp)
                .Bind(this).For(v => v.LoadingQuickSupportNotCompleted).To(vm => vm.LoadingQuickSupportTask.IsNotCompleted)
            .Apply();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // These are paired with the removals in OnPause, so each resume leaves exactly one
            // handler per event.
            ViewModel.OnOpenQuickSupportCommandSuccess += OnOpenQuickSupportCommandSuccess;
            ViewModel.WillNavigateToSupportView += OnWillNavigateToSupportView;
            _quickSupportDialog.CloseDialogRequested += OnCloseQuickSupportDialog;
        }

        protected override void OnPause()
        {
            base.OnPause();
            ViewModel.OnOpenQuickSupportCommandSuccess -= OnOpenQuickSupportCommandSuccess;
            ViewModel.WillNavigateToSupportView -= OnWillNavigateToSupportView;
            _quickSupportDialog.CloseDialogRequested -= OnCloseQuickSupportDialog;
            _header?.RemoveScrollEffectToHeaderContent();
        }

        private void OnWillNavigateToSupportView(object sender, EventArgs e)
        {
            _quickSupportDialog?.Dismiss();
        }

        private void OnOpenQuickSupportCommandSuccess(object sender, List<SupportUserReplyButton> buttons)
        {
            // The title is read from the view model each time the dialog is shown.
            _quickSupportDialog?.Show(ViewModel?.QuickSupportTitleText, buttons);
        }

        private void OnCloseQuickSupportDialog(object sender, EventArgs e)
        {
            ViewModel?.CloseQuickSupportCommand?.ExecuteAsync();
        }
    }
}
