/*
 * Shows the tour pages in the base tour view's pager and keeps the progress dots and the top
 * button in step with the current page. The adapter gets the view model's page list, a page-button
 * callback, and the login, create-account and anonymous-login commands. In setup mode the top
 * button runs SkipCommand and jumps to the last page; otherwise it runs BackCommand.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Core.ViewModels.Tour;

namespace MeltaVo.Droid.Source.Views.Tour.GeneralTour
{
    /// <summary>
    /// The app tour: its pages in a pager with progress dots. The top button reads CloseText: in
    /// setup mode it skips to the finish page, in the in-app view it closes the tour.
    /// </summary>
    [Activity(Label = "General tour View", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = (SoftInput.StateHidden | SoftInput.AdjustPan))]
    public class GeneralTourView : BaseTourView<GeneralTourViewModel>
    {
        private GeneralTourAdapter _adapter;
        private LinearLayout _progressDotsWrapper;
        private AppCompatButton _skipButton;

        public GeneralTourView() : base(Resource.Layout.view_tour_general) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            _skipButton = FindViewById<AppCompatButton>(Resource.Id.button_skip_explanation);
            _progressDotsWrapper = FindViewById<LinearLayout>(Resource.Id.progress_indicator_wrapper);

            // Without pages no adapter is set up, and UpdateProgress is not called from here.
            if (ViewModel?.TourPages != null)
            {
                _adapter = new GeneralTourAdapter(ViewModel.TourPages, OnPageButtonClicked,
                    ViewModel.LoginCommand, ViewModel.CreateAccountCommand, ViewModel.LoginAnonymousCommand);
                SetupViewPager(_adapter);
                // Called once for the starting page, because no page change has happened yet.
                UpdateProgress(mViewPager.CurrentItem);
            }

            _skipButton.Click += OnSkipButtonClicked;
        }

        private void OnSkipButtonClicked(object sender, System.EventArgs e)
        {
            if (ViewModel?.IsSetupView != true)
            {
                ViewModel?.BackCommand?.ExecuteAsync();
                return;
            }

            ViewModel.SkipCommand.Execute();
            // Animates to the last page the adapter holds.
            mViewPager.SetCurrentItem(mTourAdapter.Count - 1, true);
        }

        /// <summary>
        /// The finish page hides the progress dots and the skip button.
        /// </summary>
        protected override void UpdateProgress(int activeDotIndex)
        {
            base.UpdateProgress(activeDotIndex);
            // Returns after the base update when the dots wrapper has not been looked up yet, when
            // there are no pages, or when the index is past the page list.
            if (_progressDotsWrapper == null || ViewModel?.TourPages == null || activeDotIndex >= ViewModel.TourPages.Count)
            {
                return;
            }

            // On a finish page the dots and the button both become Gone. On any other page both
            // become Visible, so paging back from the finish page shows them again.
            var visibility = ViewModel.TourPages[activeDotIndex].IsFinishPage ? ViewStates.Gone : ViewStates.Visible;
            _progressDotsWrapper.Visibility = visibility;
            _skipButton.Visibility = visibility;
        }

        protected override void OnDestroy()
        {
            _skipButton.Click -= OnSkipButtonClicked;
            base.OnDestroy();
        }
    }
}
