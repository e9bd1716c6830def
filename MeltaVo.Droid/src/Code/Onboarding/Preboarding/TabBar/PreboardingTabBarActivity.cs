/*
 * Hosts the preboarding tab pages under a header whose buttons are bound to the view model, and
 * shows a quick support dialog on request. OnCreate builds the views, the blocking loader
 * presenter and the dialog, then applies the bindings. OnResume and OnPause subscribe and
 * unsubscribe the view model and dialog events in pairs. While the view model's quick support
 * loading task is unfinished, the flag is passed to the loader presenter. A successful open shows
 * the dialog with its buttons, and navigating to the support view dismisses it.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Common.Tabs;
using MileFen.Droid.Source.Extentions;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Onboarding.Preboarding.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;
using MeltaVo.Droid.Source.Layouts.Dialogs;

namespace MeltaVo.Droid.Code.Onboarding.Preboarding.TabBar
{
    [Activity(Label = nameof(PreboardingTabBarActivity), ScreenOrientation = ScreenOrientation.Portrait)]
    public class PreboardingTabBarActivity : BaseTabBarActivity<PreboardingTabBarViewModel>
    {
        private Header _header;
        private QuickSupportDialog _quickSupportDialog;

        private IBlockingLoaderPresenter _blockingLoaderPresenter;
        private bool _loadingQuickSupportNotCompleted;
        
        public bool LoadingQuickSupportNotCompleted
        {
            get => _loadingQuickSupportNotCompleted;
            set
            {
                _loadingQuickSupportNotCompleted = value;
                // Forwards each bound value of the flag to the presenter under the
                // "LoadingQuickSupport" key.
                _blockingLoaderPresenter?.Request(_loadingQuickSupportNotCompleted, "LoadingQuickSupport");
            }
        }

        public IBlockingLoaderPresenter BlockingLoaderPresenter => _blockingLoaderPresenter;
        
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.onboarding_preboarding_tabbar_activity);
            ViewPager = FindViewById<LockableViewPager>(Resource.Id.preboardingTabbarController);
            _header = FindViewById<Header>(Resource.Id.preboardingTabbarControllerHeader);
            // Created only when missing, so an existing presenter is reused; it receives a factory
            // that builds a BlockingLoader for this activity.
            if (_blockingLoaderPresenter == null)
                _blockingLoaderPresenter = new BlockingLoaderPresenter(() => new BlockingLoader(this));
            
            // Get coordinates and size of the first right image button for the quick suppport feature
            _header.NavigationBar.SecondRightImageButton.Post(() =>
            {
                // Runs after the header's layout pass, so the rectangle handed to the view model
                // reflects positions on screen.
                ViewModel.CoordinatesAndSizeTriggeringView = (_header.NavigationBar.FirstRightImageButton).ToRectangleWithAbsolutePositionInPage();
            });
            
            SetupQuickSupportDialog();
            SetDataBinding();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Handlers are attached here and detached in OnPause, so they fire only while the
            // activity is resumed and are never added twice across resume cycles.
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
            var set = this.CreateBindingSet<PreboardingTabBarActivity, PreboardingTabBarViewModel>();
            set.Bind(_header.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.BackCommand);
            set.Bind(_header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack);
            set.Bind(_header.NavigationFirstRightImageButton).For(v => v.ClickCommand).To(vm => vm.CommandShowActionMenu);
            set.Bind(_header).For(v => v.FirstRightImageButtonResource).To(vm => vm.ImageResourceHelp);
            set.Bind(this).For(v => v.LoadingQuickSupportNotCompleted).To(vm => vm.LoadingQuickSupportTask.IsNotCompleted);
            set.Apply();
        }

        private void SetupQuickSupportDialog()
        {
            _quickSupportDialog = new QuickSupportDialog(this);
            // Taps outside don't close the dialog; closing goes through CloseDialogRequested,
            // which runs the view model's close command.
            _quickSupportDialog.SetCanceledOnTouchOutside(false);
        }

        private void OnWillSupportToSupportView(object sender, System.EventArgs e)
        {
            _quickSupportDialog?.Dismiss();
        }

        private void OnOpenQuickSupportCommandSuccess(object sender, List<Core.Model.Support.SupportUserReplyButton> buttons)
        {
            _quickSupportDialog?.Show(ViewModel?.QuickSupportTitleText, buttons);
        }

        private void OnCloseQuickSupportDialog(object sender, System.EventArgs e)
        {
            // The command's task is not awaited, so the handler returns as soon as the command
            // starts.
            ViewModel?.CloseQuickSupportCommand?.ExecuteAsync();
        }
    }
}
