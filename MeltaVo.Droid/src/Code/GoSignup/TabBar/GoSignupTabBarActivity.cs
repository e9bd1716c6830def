/*
 * Portrait activity for the Go signup flow. It hosts the signup tabs in a lockable view pager,
 * with a header and a two-button bottom sheet, all bound to GoSignupTabBarViewModel. The view
 * model's loader task flows through LoadingNotCompleted into a blocking loader presenter. Public
 * methods let the tabs attach or remove the header scroll effect and show or hide the bottom
 * sheet. OnPause always removes the scroll effect.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.Core.Content;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;
using MileFen.Core.Definitions.Molecules.Loaders;
using MileFen.Droid.Source.Common.Tabs;
using MileFen.Droid.Source.Molecules.BottomSheets;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.GoSignup.TabBar;
using MeltaVo.Droid.Code.Common.TabBar;


namespace MeltaVo.Droid.Code.GoSignup.TabBar
{
    [Activity(Label = "GoSignupTabBarActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class GoSignupTabBarActivity : BaseTabBarActivity<GoSignupTabBarViewModel>
    {
        private Header _header;
        private IBlockingLoaderPresenter _blockingLoaderPresenter;
        private DoubleTextButtonBottomSheet _bottomSheet;
        /// <summary>
        /// Mirrors the loader task's not-completed state. Its setter forwards the value to the
        /// blocking loader.
        /// </summary>
        private bool _loadingNotCompleted;

        public IBlockingLoaderPresenter BlockingLoaderPresenter => _blockingLoaderPresenter;

        public bool LoadingNotCompleted
        {
            get => _loadingNotCompleted;
            set
            {
                _loadingNotCompleted = value;
                // Every assignment is passed on, using the view model's type name as the request
                // key. Before OnCreate creates the presenter, the null-conditional skips the call.
                BlockingLoaderPresenter?.Request(_loadingNotCompleted, nameof(GoSignupTabBarViewModel));
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_go_signup_tab_bar);
            ViewPager = FindViewById<LockableViewPager>(Resource.Id.goSignupTabBarActivityLockableviewPager);
            _header = FindViewById<Header>(Resource.Id.goSignupTabBarActivityHeader);
            _bottomSheet = FindViewById<DoubleTextButtonBottomSheet>(Resource.Id.goSignupTabBarActivityDoubleTextButtonBottomSheet);

            // Created once per activity instance. The factory only builds a BlockingLoader tied to
            // this activity when the presenter asks for one.
            if (_blockingLoaderPresenter is null)
            {
                _blockingLoaderPresenter = new BlockingLoaderPresenter(() => new BlockingLoader(this));
            }

            // Both steps use the views found above, so they must come after the FindViewById
            // calls.
            SetStyling();
            SetDataBinding();
        }

        private void SetStyling()
        {
            _header.NavigationBar.HideDivider = true;
        }

        private void SetDataBinding()
        {
            var bindingSet = this.CreateBindingSet<GoSignupTabBarActivity, GoSignupTabBarViewModel>();
            // Drives LoadingNotCompleted from the loader task, so the blocking loader is requested
            // while the task runs and released when it finishes.
            bindingSet.Bind(this).For(p => p.LoadingNotCompleted).To(vm => vm.LoaderTask.IsNotCompleted);

            bindingSet.Bind(_header.NavigationLeftImageButton).For(v => v.ClickCommand).To(vm => vm.BackCommand);
            bindingSet.Bind(_header).For(v => v.LeftImageButtonResource).To(vm => vm.ImageResourceBack);
            bindingSet.Bind(_header).For(v => v.BackgroundColor).To(vm => vm.HeaderBackgroundColor);
            bindingSet.Bind(_header).For(v => v.EndBackgroundColor).To(vm => vm.HeaderEndBackroundColor);

            // The first bottom-sheet button is the previous step and the second is the next step.
            // Only the next button can be disabled by the view model.
            bindingSet.Bind(_bottomSheet.FirstTextButton).For(v => v.Text).To(vm => vm.PreviousButtonText);
            bindingSet.Bind(_bottomSheet.FirstTextButton).For(v => v.ClickCommand).To(ViewModel => ViewModel.PreviousButtonClickedCommand);
            bindingSet.Bind(_bottomSheet.SecondTextButton).For(v => v.Text).To(vm => vm.NextButtonText);
            bindingSet.Bind(_bottomSheet.SecondTextButton).For(v => v.ClickCommand).To(ViewModel => ViewModel.NextButtonClickedCommand);
            bindingSet.Bind(_bottomSheet.SecondTextButton).For(v => v.IsDisabled).To(vm => vm.IsNextButtonDisabled);

            bindingSet.Apply();
        }

        protected override void OnPause()
        {
            // The header's scroll effect is removed before the activity pauses, so a tab has to
            // attach it again through AddScrollEffectToHeaderContent.
            RemoveScrollEffectToHeader();
            base.OnPause();
        }

        public void AddScrollEffectToHeaderContent(object listView) => _header?.AddScrollEffectToHeaderContent(listView, false);

        public void RemoveScrollEffectToHeader() => _header?.RemoveScrollEffectToHeaderContent(false);

        public void ShowBottomSheet()
        {
            // IsHidden is only assigned when it actually changes, so repeated calls do not set it
            // again. The same holds in HideBottomSheet.
            if (_bottomSheet is not null && _bottomSheet.IsHidden)
            {
                _bottomSheet.IsHidden = false;
            }
        }

        public void HideBottomSheet()
        {
            if (_bottomSheet is not null && !_bottomSheet.IsHidden)
            {
                _bottomSheet.IsHidden = true;
            }
        }
    }
}
