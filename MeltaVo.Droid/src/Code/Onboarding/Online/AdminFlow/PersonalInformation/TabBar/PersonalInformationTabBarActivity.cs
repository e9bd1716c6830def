/*
 * Hosts the personal information pager and wires its header buttons, colours and a quick support
 * dialog to the tab bar view model. OnCreate builds the loader presenter, finds the pager and
 * header, applies the bindings and creates the dialog. It then reports the help button's on-screen
 * rectangle to the view model. Between OnResume and OnPause the activity listens for view model
 * events that show or dismiss the dialog. It also listens for the dialog's close request, which it
 * turns into CloseQuickSupportCommand. A blocking loader stays requested while
 * LoadingQuickSupportTask is not completed.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;
using MileFen.Core.Definitions.Molecules.Buttons;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Core.Definitions.Molecules.NavigationBars;
using MileFen.Droid.Source.Common.Tabs;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Onboarding.Online.AdminFlow.PersonalInformation.TabBar;
using MeltaVo.Core.Model.Support;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Source.Layouts.Dialogs;

namespace MeltaVo.Droid.Code.Onboarding.Online.AdminFlow.PersonalInformation.TabBar
{
    [Activity(Label = "PersonalInformationTabBarActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PersonalInformationTabBarActivity :
        BaseTabBarActivity<PersonalInformationTabBarViewModel>
    {
        private Header _header;

        private QuickSupportDialog _quickSupportDialog;

        private bool _loadingQuickSupportNotCompleted;

        public bool LoadingQuickSupportNotCompleted
        {
            get => _loadingQuickSupportNotCompleted;
            set
            {
                _loadingQuickSupportNotCompleted = value;
                // Uses the key LoadingQuickSupport. The ?. covers a set that arrives before
                // OnCreate has created the presenter.
                _blockingLoaderPresenter?.Request(_loadingQuickSupportNotCompleted, "LoadingQuickSupport");
            }
        }

        private IBlockingLoaderPresenter _blockingLoaderPresenter;

        public IBlockingLoaderPresenter BlockingLoaderPresenter => _blockingLoaderPresenter;

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.PersonalInformationTabBar);

            // Created before SetDataBinding, because applying the bindings can set
            // LoadingQuickSupportNotCompleted right away and that setter needs the presenter. The
            // loader view itself is built through a factory lambda rather than here.
            _blockingLoaderPresenter = new BlockingLoaderPresenter(() => new BlockingLoader(this));
            ViewPager = FindViewById<LockableViewPager>(Resource.Id.pager);
            _header = FindViewById<Header>(Resource.Id.header);

            SetDataBinding();
            SetupQuickSupportDialog();

            // Posted so the rectangle is read after the button has been laid out, since before
            // layout its absolute position may not be final.
            _header.NavigationBar.FirstRightImageButton.Post(() =>
            {
                ViewModel.CoordinatesAndSizeTriggeringView =
                    _header.NavigationBar.FirstRightImageButton.ToRectangleWithAbsolutePositionInPage();
            });
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Each subscription is paired with a removal in OnPause, so events raised while the
            // activity is paused go unhandled and repeated resumes do not add duplicate handlers.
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
            var set = this.CreateBindingSet<PersonalInformationTabBarActivity, PersonalInformationTabBarViewModel>();

            set.Bind<IImageButton>(_header.NavigationLeftImageButton)
                .For(v => v.ClickCommand)
                .To(vm => vm.BackCommand);
            set.Bind(_header)
                .For(v => v.LeftImageButtonResource)
                .To(vm => vm.ImageResourceBack);

            set.Bind<IImageButton>(_header.NavigationFirstRightImageButton)
                .For(v => v.ClickCommand)
                .To(vm => vm.CommandShowActionMenu);
            set.Bind(_header)
                .For(v => v.FirstRightImageButtonResource)
                .To(vm => vm.ImageResourceHelp);
            set.Bind<INavigationBar>(_header.NavigationBar)
                .For(v => v.HideDivider)
                .To(vm => vm.HideDivider);
            set.Bind<INavigationBar>(_header.NavigationBar)
                .For(v => v.TextAndButtonTintColor)
                .To(vm => vm.HeaderTextAndButtonTintColor);
            set.Bind(_header)
            .For(v => v.BackgroundColor)
            .To(vm => vm.HeaderBackgroundColor);
            // Ties the loader flag to the task state, so the blocking loader is requested while
            // quick support is loading and released once the task completes.
            set.Bind(this)
                .For(v => v.LoadingQuickSupportNotCompleted)
                .To(vm => vm.LoadingQuickSupportTask.IsNotCompleted);
            set.Apply();
        }

        private void SetupQuickSupportDialog()
        {
            _quickSupportDialog = new QuickSupportDialog(this);
            // Touching outside does not cancel the dialog. It closes only through
            // CloseDialogRequested, which leads to the view model's close command.
            _quickSupportDialog.SetCanceledOnTouchOutside(false);
        }

        private void OnWillSupportToSupportView(
            object sender,
            EventArgs e)
        {
            // Closes the dialog before the view model moves on to the support view.
            _quickSupportDialog?.Dismiss();
        }

        private void OnOpenQuickSupportCommandSuccess(
            object sender,
            List<SupportUserReplyButton> buttons)
        {
            // The buttons come from the event, while the title is read from the view model at the
            // moment the event arrives.
            _quickSupportDialog?.Show(
                ViewModel?.QuickSupportTitleText,
                buttons);
        }

        private void OnCloseQuickSupportDialog(
            object sender,
            EventArgs e)
        {
            // The command is started without being awaited, so this handler returns at once. If
            // the view model or the command is null, nothing runs.
            ViewModel?.CloseQuickSupportCommand?.ExecuteAsync(null);
        }
    }
}
