/*
 * Shows a portrait tab bar screen whose view pager and header come from its layout, and binds the
 * header's buttons, colors, divider and visibility to the view model. Quick support runs as a
 * round trip. The view model raises OnOpenQuickSupportCommandSuccess with reply buttons and the
 * activity shows the dialog. WillNavigateToSupportView dismisses it, and the dialog's close
 * request runs CloseQuickSupportCommand. Handlers are attached in OnResume and detached in
 * OnPause, so events only reach the resumed activity. While the quick support task is not
 * completed, the activity requests a blocking loader.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Core.Definitions.Molecules.NavigationBars;
using MileFen.Droid.Source.Common.Tabs;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar;
using MeltaVo.Core.Model.Support;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.Tabs;
using MeltaVo.Droid.Source.Layouts.Dialogs;

namespace MeltaVo.Droid.Code.Onboarding.Online.IDFlow.DocumentVerification.TabBar
{
    [Activity(Label = "DocumentVerificationTabBarActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DocumentVerificationTabBarActivity : BaseTabBarActivity<DocumentVerificationTabBarViewModel>
    {
        private Header _header;
        private QuickSupportDialog _quickSupportDialog;

        private IBlockingLoaderPresenter _blockingLoaderPresenter;

        private bool _isHeaderVisible;
        public bool IsHeaderVisible
        {
            get => this._isHeaderVisible;
            // The value is always stored, but the view only changes once the header has been
            // found; Gone removes the header from layout instead of leaving empty space.
            set
            {
                this._isHeaderVisible = value;
                if (this._header != null)
                {
                    this._header.Visibility = this.IsHeaderVisible ? ViewStates.Visible : ViewStates.Gone;
                }
            }
        }

        private bool _loadingQuickSupportNotCompleted;
        public bool LoadingQuickSupportNotCompleted
        {
            get { return this._loadingQuickSupportNotCompleted; }
            set
            {
                this._loadingQuickSupportNotCompleted = value;
                // Each change is passed to the presenter under the key "LoadingQuickSupport";
                // before OnCreate creates the presenter, the change is only stored.
                this._blockingLoaderPresenter?.Request(this._loadingQuickSupportNotCompleted, "LoadingQuickSupport");
            }
        }

        /// <summary>
        /// Exposes the same presenter that the quick support loading uses, so other code can
        /// request the loader through this activity.
        /// </summary>
        public IBlockingLoaderPresenter BlockingLoaderPresenter => this._blockingLoaderPresenter;

        #region Constructors

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The view lookups below depend on this layout being set first.
            this.SetContentView(Resource.Layout.document_verification_tab_bar);

            this.ViewPager = this.FindViewById<LockableViewPager>(Resource.Id.view_pager);
            this._header = this.FindViewById<Header>(Resource.Id.header);
            // The presenter gets a factory rather than a loader, so it builds the BlockingLoader
            // for this activity itself. It is created before SetDataBinding, so the binding's
            // first push of LoadingQuickSupportNotCompleted already reaches it.
            this._blockingLoaderPresenter = new BlockingLoaderPresenter(() => new BlockingLoader(this));

            this.SetDataBinding();
            // The dialog is created here, before the first OnResume, so the null check there finds
            // it and attaches its close handler.
            this.SetupQuickSupportDialog();

            // Post defers the measurement until the button has been laid out, so its absolute
            // position and size are real when handed to the view model as
            // CoordinatesAndSizeTriggeringView.
            this._header.NavigationBar.FirstRightImageButton.Post(() =>
            {
                this.ViewModel.CoordinatesAndSizeTriggeringView = this._header.NavigationBar.FirstRightImageButton.ToRectangleWithAbsolutePositionInPage();
            });
        }

        #endregion

        #region LifeCycle

        protected override void OnResume()
        {
            base.OnResume();

            // Subscribing on every resume is balanced by the unsubscribe in OnPause, so handlers
            // are never stacked across resume cycles.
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

        //Blokkeert dat de gebruiker terug kan na het maken van een foto.
        public override bool DispatchKeyEvent(KeyEvent e)
        {
            // PhotoTaken is read statically from both camera fragments, so a photo on either side
            // is enough. Returning false swallows the Back key; every other key goes to the base
            // dispatch.
            if(e.KeyCode == Keycode.Back && (DocumentVerificationFrontsideCameraFragment.PhotoTaken || DocumentVerificationBacksideCameraFragment.PhotoTaken))
            {
                return false;
            }

            return base.DispatchKeyEvent(e);
        }

        #endregion

        #region Databinding

        private void SetDataBinding()
        {
            var set = this.CreateBindingSet<DocumentVerificationTabBarActivity, DocumentVerificationTabBarViewModel>();
            set.Bind(this._header.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.BackCommand);
            set.Bind(this._header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack);
            set.Bind(this._header.NavigationFirstRightImageButton).For(v => v.ClickCommand).To(vm => vm.CommandShowActionMenu);
            set.Bind(this._header).For(v => v.FirstRightImageButtonResource).To(vm => vm.ImageResourceHelp);
            set.Bind(this).For(v => v.IsHeaderVisible).To(vm => vm.IsHeaderVisible);
            set.Bind(this._header.NavigationBar).For(v => v.HideDivider).To(vm => vm.HideDivider);
            set.Bind(this._header.NavigationBar).For(v => v.TextAndButtonTintColor).To(vm => vm.HeaderTextAndButtonTintColor);
            set.Bind(this._header).For(v => v.BackgroundColor).To(vm => vm.HeaderBackgroundColor);
            // The task's IsNotCompleted drives the loader through this activity's own property
            // setter.
            set.Bind(this).For(v => v.LoadingQuickSupportNotCompleted).To(vm => vm.LoadingQuickSupportTask.IsNotCompleted);

            // Apply activates the bindings and pushes the current view model values into the
            // views.
            set.Apply();
        }

        #endregion

        #region QuickSupport

        private void SetupQuickSupportDialog()
        {
            this._quickSupportDialog = new QuickSupportDialog(this);
            // Tapping outside does not cancel the dialog, so it closes only through its close
            // request or a dismiss call.
            this._quickSupportDialog.SetCanceledOnTouchOutside(false);
        }

        private void OnWillSupportToSupportView(object sender, EventArgs e)
        {
            // Dismisses the dialog when the view model moves to the full support screen.
            this._quickSupportDialog?.Dismiss();
        }

        private void OnOpenQuickSupportCommandSuccess(object sender, List<SupportUserReplyButton> buttons)
        {
            // The title is read from the view model at show time; if the view model is null, a
            // null title is passed.
            this._quickSupportDialog?.Show(this.ViewModel?.QuickSupportTitleText, buttons);
        }

        private void OnCloseQuickSupportDialog(object sender, EventArgs e)
        {
            // The command is started without being awaited, so the handler returns at once.
            this.ViewModel?.CloseQuickSupportCommand?.ExecuteAsync();
        }

        #endregion
    }
}
