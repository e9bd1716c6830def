/*
 * Hosts the VUD tab bar screen. It inflates a layout with a lockable view pager and a header,
 * binds the header's buttons, icons and colours to the view model, and runs a quick support dialog
 * driven by view model events. OnCreate builds the blocking loader presenter before applying
 * bindings, so the quick support loading flag has a presenter to reach. OnResume subscribes to the
 * view model and dialog events and OnPause removes the same handlers, so they are attached only
 * while the activity is in the foreground.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Core.Definitions.Molecules.NavigationBars;
using MileFen.Droid.Source.Common.Tabs;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.NavigationBars;
using MeltaVo.Core.Model.Support;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.VUD.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Source.Layouts.Dialogs;
using MileFen.Droid.Source.Extentions;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.VUD.TabBar
{
    [Activity(Label = "VUDTabBarActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class VUDTabBarActivity : BaseTabBarActivity<VUDTabBarViewModel>
    {
        Header _header;
        QuickSupportDialog _quickSupportDialog;

        IBlockingLoaderPresenter _blockingLoaderPresenter;

        bool _loadingQuickSupportNotCompleted;
        /// <summary>
        /// Bound to LoadingQuickSupportTask.IsNotCompleted, and each value is forwarded to the
        /// blocking loader under a fixed key.
        /// </summary>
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
        /// Gives read access to the presenter created in OnCreate; it is null before OnCreate runs.
        /// </summary>
        public IBlockingLoaderPresenter BlockingLoaderPresenter => _blockingLoaderPresenter;

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.vud_tab_bar_activity);

            ViewPager = FindViewById<LockableViewPager>(Resource.Id.viewPager);

            _header = FindViewById<Header>(Resource.Id.header);
            // Created before SetDataBinding because applying the bindings can set
            // LoadingQuickSupportNotCompleted, whose setter would otherwise find no presenter and
            // drop the request.
            _blockingLoaderPresenter = new BlockingLoaderPresenter(() => new BlockingLoader(this));

            SetDataBinding();
            SetupQuickSupportDialog();

            // Post defers the measurement until the button has been laid out, so the rectangle
            // passed to the view model holds the button's real position and size.
            _header.NavigationBar.FirstRightImageButton.Post(() =>
            {
                ViewModel.CoordinatesAndSizeTriggeringView = _header.NavigationBar.FirstRightImageButton.ToRectangleWithAbsolutePositionInPage();
            });
        }

        protected override void OnResume()
        {
            base.OnResume();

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

            // Removes exactly the handlers added in OnResume, so repeated resume and pause cycles
            // never stack duplicate subscriptions.
            ViewModel.OnOpenQuickSupportCommandSuccess -= OnOpenQuickSupportCommandSuccess;
            ViewModel.WillNavigateToSupportView -= OnWillSupportToSupportView;

            if (_quickSupportDialog != null)
            {
                _quickSupportDialog.CloseDialogRequested -= OnCloseQuickSupportDialog;
            }
        }


        #region DataBinding
        void SetDataBinding()
        {
            MvxFluentBindingDescriptionSet<VUDTabBarActivity, VUDTabBarViewModel> set = this.CreateBindingSet<VUDTabBarActivity, VUDTabBarViewModel>();

            // The back and help buttons trigger BackCommand and CommandShowActionMenu, and their
            // icons, the header colours and the divider all come from the view model.
            set.Bind(_header.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.BackCommand);
            set.Bind(_header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack);
            set.Bind(_header.NavigationFirstRightImageButton).For(v => v.ClickCommand).To(vm => vm.CommandShowActionMenu);
            set.Bind(_header).For(v => v.FirstRightImageButtonResource).To(vm => vm.ImageResourceHelp);

            set.Bind(_header.NavigationBar).For(v => v.HideDivider).To(vm => vm.HideDivider);
            set.Bind(_header.NavigationBar).For(v => v.TextAndButtonTintColor).To(vm => vm.HeaderTextAndButtonTintColor);
            set.Bind(_header).For(v => v.BackgroundColor).To(vm => vm.HeaderBackgroundColor);

            // Quick support
            set.Bind(this).For(v => v.LoadingQuickSupportNotCompleted).To(vm => vm.LoadingQuickSupportTask.IsNotCompleted);

            set.Apply();
        }
        #endregion


        #region QuickSupport
        void SetupQuickSupportDialog()
        {
            _quickSupportDialog = new QuickSupportDialog(this);
            // Touches outside the dialog do not cancel it.
            _quickSupportDialog.SetCanceledOnTouchOutside(false);
        }

        #region Events
        void OnWillSupportToSupportView(object sender, EventArgs e)
        {
            _quickSupportDialog?.Dismiss();
        }

        void OnOpenQuickSupportCommandSuccess(object sender, List<SupportUserReplyButton> buttons)
        {
            // The view model raises this event with the reply buttons, and the dialog shows them
            // under the view model's title text.
            _quickSupportDialog?.Show(ViewModel?.QuickSupportTitleText, buttons);
        }

        void OnCloseQuickSupportDialog(object sender, EventArgs e)
        {
            // The dialog's close request is routed to CloseQuickSupportCommand, and the returned
            // task is not awaited.
            ViewModel?.CloseQuickSupportCommand?.ExecuteAsync(null);
        }
        #endregion
        #endregion
    }
}
