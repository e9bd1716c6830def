/*
 * Runs the network tour as a paged walkthrough on top of BaseTourView, feeding the view model's
 * TourPages into an adapter and the base class's pager. The skip button records the skip with the
 * view model and then jumps to the last page, and the close button runs the back command.
 * UpdateProgress hides the progress dots and close button on a finish page. A back press is
 * remembered so that OnDestroy runs the back command after teardown.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.Tour;

namespace MeltaVo.Droid.Source.Views.Tour.Network
{
	[Activity(Label = "Network tour View", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = (SoftInput.StateHidden | SoftInput.AdjustPan))]
	public class NetworkTourView : BaseTourView<NetworkTourViewModel>
	{
		private NetworkTourAdapter _adapter;
		private LinearLayout _progressDotsWrapper;
		private AppCompatButton _skipExplanationButton;
		private ImageView _closeButton;
		/// <summary>
		/// Set by HandleBackPress and read once in OnDestroy to run the view model's back command.
		/// </summary>
		private bool _backbuttonPressed = false;

		public NetworkTourView() : base(Resource.Layout.view_tour_network) { }

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			LoadViewReferences();
			LoadTourPages();
			SetupSkipButtonInteractions();
		}

		private void LoadViewReferences()
		{
			_skipExplanationButton = FindViewById<AppCompatButton>(Resource.Id.button_skip_explanation);
			_progressDotsWrapper = FindViewById<LinearLayout>(Resource.Id.progress_indicator_wrapper);
			_closeButton = FindViewById<ImageView>(Resource.Id.imageview_tour_close);
		}

		private void LoadTourPages()
		{
			// With no view model or page list, no adapter is created and the pager is left unset.
			if (ViewModel != null && ViewModel.TourPages != null)
			{
				_adapter = new NetworkTourAdapter(ViewModel.TourPages, OnPageButtonClicked);
				SetupViewPager(_adapter);
			}
		}

		private void SetupSkipButtonInteractions()
		{
			// Both handlers are attached only when the skip button was found in the layout.
			if (_skipExplanationButton != null)
			{
				_skipExplanationButton.Click += OnSkipButtonClicked;
				_closeButton.Click += OnCloseButtonClicked;
			}
		}

		private void TearDownSkipButtonInteractions()
		{
			if (_skipExplanationButton != null)
			{
				_skipExplanationButton.Click -= OnSkipButtonClicked;
				_closeButton.Click -= OnCloseButtonClicked;
			}
		}

		private void OnSkipButtonClicked(object sender, System.EventArgs e)
		{
			if (ViewModel != null)
			{
				ViewModel.RegisterTourSkippedCommand.Execute();
			}

			// Jumps to the last page with smooth scrolling; with 4 pages this selects index 3.
			mViewPager.SetCurrentItem(ViewModel.TourPages.Count - 1, true);
		}

		private async void OnCloseButtonClicked(object sender, System.EventArgs e)
		{
			await ViewModel?.BackCommand?.ExecuteAsync(null);
		}

		protected override void UpdateProgress(int activeDotIndex)
		{
			base.UpdateProgress(activeDotIndex);
			// The bounds check keeps activeDotIndex inside TourPages; with 4 pages, index 4 is
			// skipped. The close button copies the dots' visibility, so both disappear together on
			// a finish page.
			if (_progressDotsWrapper != null && ViewModel != null && ViewModel.TourPages != null && activeDotIndex <= ViewModel.TourPages.Count - 1)
			{
				try
				{
					_progressDotsWrapper.Visibility = ViewModel.TourPages[activeDotIndex].IsFinishPage ? ViewStates.Gone : ViewStates.Visible;
					_closeButton.Visibility = _progressDotsWrapper.Visibility;
				}
				catch (Exception ex)
				{
					LogTrace.TaggedTrace("NetworkTourView", "Failed to update progress", ex);
				}
			}
		}

		protected override void OnDestroy()
		{
			// Handlers are removed before base teardown. The back command then runs only if this
			// destruction followed a back press, and the flag is reset.
			TearDownSkipButtonInteractions();
			base.OnDestroy();
			if (_backbuttonPressed)
			{
				ViewModel?.BackCommand?.Execute(null);
				_backbuttonPressed = false;
			}
		}
		public override bool HandleBackPress()
		{
			_backbuttonPressed = true;
			return base.HandleBackPress();
		}
	}
}
