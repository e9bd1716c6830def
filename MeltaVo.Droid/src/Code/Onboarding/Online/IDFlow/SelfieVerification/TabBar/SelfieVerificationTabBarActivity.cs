/*
 * Hosts the selfie-verification tab pager under a header bar, binds the header's buttons, colors
 * and visibility to the view model, and owns the quick-support dialog and the blocking loader.
 * OnCreate runs its steps in a fixed order: it inflates the layout, finds the pager and header,
 * builds the loader presenter, applies bindings and then creates the dialog, so the bound setters
 * find their views ready. Tab fragments reach the same loader through the public presenter
 * property, each under its own key. View model and dialog events are subscribed in OnResume and
 * removed in OnPause, so the dialog reacts to them only while the screen is in the foreground.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Common.Tabs;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Onboarding.Online.IDFlow.SelfieVerification.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Source.Layouts.Dialogs;
using System;
using System.Collections.Generic;
using Android.Graphics;
using MileFen.Droid.Source.Extentions;
using MeltaVo.Core.Model.Support;

namespace MeltaVo.Droid.Code.Onboarding.Online.IDFlow.SelfieVerification.TabBar
{
    [Activity(Label = "SelfieVerificationTabBarActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SelfieVerificationTabBarActivity : BaseTabBarActivity<SelfieVerificationTabBarViewModel>
    {
        private Header _header;
        private QuickSupportDialog _quickSupportDialog;
        private IBlockingLoaderPresenter _blockingLoaderPresenter;

        private bool _isHeaderVisible;
        private bool _loadingQuickSupportNotCompleted;

        /// <summary>
        /// Bound to the view model's IsHeaderVisible, and hidden means Gone, so the header takes no
        /// layout space. A value set while _header is still null is kept in the field but never
        /// pushed to the view later, which is why the bindings are applied after the header lookup
        /// in OnCreate.
        /// </summary>
        public bool IsHeaderVisible
        {
            get => _isHeaderVisible;
            set
            {
                _isHeaderVisible = value;

                if (_header != null)
                {
                    _header.Visibility = IsHeaderVisible
                        ? ViewStates.Visible
                        : ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Bound to whether the view model's quick-support loading task is still running. Each
        /// change is passed to the loader presenter under the fixed key "LoadingQuickSupport",
        /// which keeps it apart from the keys the tab fragments use.
        /// </summary>
        public bool LoadingQuickSupportNotCompleted
        {
            get { return _loadingQuickSupportNotCompleted; }
            set
            {
                _loadingQuickSupportNotCompleted = value;
                _blockingLoaderPresenter?.Request(_loadingQuickSupportNotCompleted, "LoadingQuickSupport");
            }
        }

        /// <summary>
        /// Shared with the tab fragments, which call Request on it with their view model's type
        /// name as the key. It is null until OnCreate has built it, hence their null-conditional
        /// calls.
        /// </summary>
        public IBlockingLoaderPresenter BlockingLoaderPresenter
        {
            get => _blockingLoaderPresenter;
        }


        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.screen_issuerapp_online_idflow_selfieverification_tabbar);

            ViewPager = FindViewById<LockableViewPager>(Resource.Id.lockable_view_pager_tabbar_container);
            _header = FindViewById<Header>(Resource.Id.screen_issuerapp_online_idflow_selfieverification_tabbar_header);
            // The presenter receives a factory that builds a BlockingLoader bound to this
            // activity, rather than a ready-made loader.
            _blockingLoaderPresenter = new BlockingLoaderPresenter(() => new BlockingLoader(this));

            SetDataBinding();
            SetupQuickSupportDialog();

            // Posted so the rectangle is read after the button has been laid out; read directly in
            // OnCreate, its position and size would not yet be measured.
            _header.NavigationBar.FirstRightImageButton.Post(() =>
            {
                ViewModel.CoordinatesAndSizeTriggeringView = _header.NavigationBar.FirstRightImageButton.ToRectangleWithAbsolutePositionInPage();
            });
        }

        protected override void OnResume()
        {
            base.OnResume();

            // These subscriptions are undone in OnPause with the same handlers, which keeps
            // exactly one subscription per resume and none while paused.
            ViewModel.OnOpenQuickSupportCommandSuccess += OnOpenQuickSupportCommandSuccess;
            ViewModel.WillNavigateToSupportView += OnWillSupportToSupportView;

            if (_quickSupportDialog != null)
            {
                _quickSupportDialog.CloseDialogRequested += OnCloseQuickSupportDialog;
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            ViewModel.OnOpenQuickSupportCommandSuccess -= OnOpenQuickSupportCommandSuccess;
            ViewModel.WillNavigateToSupportView -= OnWillSupportToSupportView;

            if (_quickSupportDialog != null)
            {
                _quickSupportDialog.CloseDialogRequested -= OnCloseQuickSupportDialog;
            }
        }

        private void SetDataBinding()
        {
            var set = this.CreateBindingSet<SelfieVerificationTabBarActivity, SelfieVerificationTabBarViewModel>();

            set.Bind(_header.NavigationLeftImageButton)
                .For(v => v.ClickCommand)
                .To(vm => vm.BackCommand);
            set.Bind(_header)
                .For(v => v.LeftImageButtonResource)
                .To(vm => vm.ImageResourceBack);

            set.Bind(_header.NavigationFirstRightImageButton)
                .For(v => v.ClickCommand)
                .To(vm => vm.CommandShowActionMenu);
            set.Bind(_header)
                .For(v => v.FirstRightImageButtonResource)
                .To(vm => vm.ImageResourceHelp);

            set.Bind(this)
                .For(v => v.IsHeaderVisible)
                .To(vm => vm.IsHeaderVisible);

            set.Bind(_header.NavigationBar)
                .For(v => v.HideDivider)
                .To(vm => vm.HideDivider);

            set.Bind(_header.NavigationBar)
                .For(v => v.TextAndButtonTintColor)
                .To(vm => vm.HeaderTextAndButtonTintColor);
            
            set.Bind(_header)
                .For(v => v.BackgroundColor)
                .To(vm => vm.HeaderBackgroundColor);

            set.Bind(this)
                .For(v => v.LoadingQuickSupportNotCompleted)
                .To(vm => vm.LoadingQuickSupportTask.IsNotCompleted);

            // Nothing is bound until Apply runs. The initial values then flow into the setters
            // above, which is why _header and the presenter must already exist at this point.
            set.Apply();
        }

        private void SetupQuickSupportDialog()
        {
            _quickSupportDialog = new QuickSupportDialog(this);
            // Touches outside the dialog do not cancel it. Closing goes through its
            // CloseDialogRequested event, which this activity turns into the view model's close
            // command.
            _quickSupportDialog.SetCanceledOnTouchOutside(false);
        }

        /// <summary>
        /// Dismisses the quick-support dialog before the view model navigates to the support
        /// screen, so the dialog is not left over the next view.
        /// </summary>
        private void OnWillSupportToSupportView(object sender, EventArgs e)
        {
            _quickSupportDialog?.Dismiss();
        }

        private void OnOpenQuickSupportCommandSuccess(object sender, List<SupportUserReplyButton> buttons)
        {
            // Opens the dialog with the view model's title and the reply buttons delivered by the
            // event; a null view model gives a null title.
            _quickSupportDialog?.Show(ViewModel?.QuickSupportTitleText, buttons);
        }

        private void OnCloseQuickSupportDialog(object sender, EventArgs e)
        {
            // The returned task is not awaited, so the handler returns as soon as the command has
            // started.
            ViewModel?.CloseQuickSupportCommand?.ExecuteAsync();
        }
    }
}
