/*
 * Shows a portrait tab bar screen for LBVTabBarViewModel with the same header and quick support
 * handling as the document verification screen. The view model raises
 * OnOpenQuickSupportCommandSuccess with reply buttons to open the dialog and
 * WillNavigateToSupportView to dismiss it, and a close request from the dialog runs
 * CloseQuickSupportCommand. Subscriptions live only between OnResume and OnPause. This screen
 * binds the header title to ScreenTitleText, has no header visibility binding and leaves the Back
 * key to the base dispatch.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Core.Definitions.Molecules.NavigationBars;
using MileFen.Droid.Source.Common.Tabs;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.LBV.TabBar;
using MeltaVo.Core.Model.Support;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Source.Layouts.Dialogs;

namespace MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar
{
    [Activity(Label = "LBVTabBarActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LBVTabBarActivity : BaseTabBarActivity<LBVTabBarViewModel>
    {
        private Header _header;
        private QuickSupportDialog _quickSupportDialog;

        private IBlockingLoaderPresenter _blockingLoaderPresenter;

        private bool _loadingQuickSupportNotCompleted;
        public bool LoadingQuickSupportNotCompleted
        {
            get { return this._loadingQuickSupportNotCompleted; }
            set
            {
                this._loadingQuickSupportNotCompleted = value;
                // The new state is passed to the presenter with the key "LoadingQuickSupport";
                // before the presenter exists, the value is only kept in the field.
                this._blockingLoaderPresenter?.Request(this._loadingQuickSupportNotCompleted, "LoadingQuickSupport");
            }
        }

        /// <summary>
        /// Makes the presenter that quick support loading uses available to other code holding this
        /// activity.
        /// </summary>
        public IBlockingLoaderPresenter BlockingLoaderPresenter => this._blockingLoaderPresenter;

        #region Constructors

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            this.SetContentView(Resource.Layout.lbv_tab_bar);

            // Created before SetDataBinding, so the initial IsNotCompleted value pushed by the
            // binding is forwarded rather than lost.
            this._blockingLoaderPresenter = new BlockingLoaderPresenter(() => new BlockingLoader(this));

            this.ViewPager = this.FindViewById<LockableViewPager>(Resource.Id.view_pager);

            this._header = this.FindViewById<Header>(Resource.Id.header);

            // The posted action runs after layout, so the help button's absolute rectangle is
            // measured once it has a size; the later calls in OnCreate do not affect it.
            this._header.NavigationBar.FirstRightImageButton.Post(() =>
            {
                this.ViewModel.CoordinatesAndSizeTriggeringView = this._header.NavigationBar.FirstRightImageButton.ToRectangleWithAbsolutePositionInPage();
            });

            // The dialog must exist before OnResume, whose null check decides whether the close
            // handler is attached.
            this.SetupQuickSupportDialog();
            this.SetDataBinding();
        }

        #endregion

        #region LifeCycle

        protected override void OnResume()
        {
            base.OnResume();

            // Attached on each resume and removed in OnPause, so a paused activity gets no dialog
            // events and handlers never pile up.
            this.ViewModel.OnOpenQuickSupportCommandSuccess += this.OnOpenQuickSupportCommandSuccess;
            this.ViewModel.WillNavigateToSupportView += this.OnWillSupportToSupportView;

            if (this._quickSupportDialog != null)
            {
                this._quickSupportDialog.CloseDialogRequested += this.OnCloseQuickSupportDialog;
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            this.ViewModel.OnOpenQuickSupportCommandSuccess -= this.OnOpenQuickSupportCommandSuccess;
            this.ViewModel.WillNavigateToSupportView -= this.OnWillSupportToSupportView;

            if (this._quickSupportDialog != null)
            {
                this._quickSupportDialog.CloseDialogRequested -= this.OnCloseQuickSupportDialog;
            }
        }

        #endregion

        #region Databinding

        private void SetDataBinding()
        {
            var set = this.CreateBindingSet<LBVTabBarActivity, LBVTabBarViewModel>();
            set.Bind(this._header.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.BackCommand);
            set.Bind(this._header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack);
            set.Bind(this._header.NavigationFirstRightImageButton).For(v => v.ClickCommand).To(vm => vm.CommandShowActionMenu);
            set.Bind(this._header).For(v => v.FirstRightImageButtonResource).To(vm => vm.ImageResourceHelp);
            set.Bind(this._header.NavigationBar).For(v => v.HideDivider).To(vm => vm.HideDivider);
            set.Bind(this._header.NavigationBar).For(v => v.TextAndButtonTintColor).To(vm => vm.HeaderTextAndButtonTintColor);
            set.Bind(this._header).For(v => v.BackgroundColor).To(vm => vm.HeaderBackgroundColor);
            set.Bind(this._header).For(v => v.NavigationBarTitle).To(vm => vm.ScreenTitleText);
            // IsNotCompleted of the loading task flows into LoadingQuickSupportNotCompleted, which
            // drives the blocking loader.
            set.Bind(this).For(v => v.LoadingQuickSupportNotCompleted).To(vm => vm.LoadingQuickSupportTask.IsNotCompleted);
            // Activates all bindings and pushes the current view model values, including the title
            // and colors.
            set.Apply();
        }

        #endregion

        #region QuickSupport

        private void SetupQuickSupportDialog()
        {
            this._quickSupportDialog = new QuickSupportDialog(this);
            // Outside taps do not cancel the dialog; it closes through its close request or
            // Dismiss.
            this._quickSupportDialog.SetCanceledOnTouchOutside(false);
        }

        private void OnWillSupportToSupportView(object sender, EventArgs e)
        {
            this._quickSupportDialog?.Dismiss();
        }

        private void OnOpenQuickSupportCommandSuccess(object sender, List<SupportUserReplyButton> buttons)
        {
            // Reads the title at show time; a null view model gives a null title.
            this._quickSupportDialog?.Show(this.ViewModel?.QuickSupportTitleText, buttons);
        }

        private void OnCloseQuickSupportDialog(object sender, EventArgs e)
        {
            // Fire and forget: the returned task is not awaited.
            this.ViewModel?.CloseQuickSupportCommand?.ExecuteAsync();
        }

        #endregion
    }
}
