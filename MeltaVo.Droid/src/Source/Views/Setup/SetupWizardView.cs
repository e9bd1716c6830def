/*
 * Hosts a setup wizard in a ViewPager whose pages are built from the view model's steps, with each
 * known sub-view-model type mapped to a fragment. The adapter is built once the view model's
 * InitializeTask completes, either at once in OnViewModelSet or later through PropertyChanged on
 * the UI thread. Forward moves come from the view model's OnWizardProceed event, which unlocks the
 * next page and moves to it. Page selection reports the position back to the view model and raises
 * the maximum enabled position. The current page and the maximum enabled position are saved across
 * recreation, and for most OperationCompany values the background blends between three theme
 * colours while swiping.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using MeltaVo.Core;
using MeltaVo.Core.Base.MvxWizard;
using MeltaVo.Core.Code.Common.Services.BadgeCount;
using MeltaVo.Core.SubViewModels.Security.Authentication.Account;
using MeltaVo.Core.SubViewModels.Security.Setup;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels.SetupWizard;
using MeltaVo.Droid.Source.Base.MvxFragments.Paged;
using MeltaVo.Droid.Source.Fragments;
using MeltaVo.Droid.Source.Fragments.Security.Authentication.Account;
using MeltaVo.Droid.Source.Fragments.Security.Setup;
using MeltaVo.Droid.Source.Helpers;
using MeltaVo.Droid.Source.Utilities;
using MeltaVo.Droid.Source.Widgets;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace MeltaVo.Droid.Source.Views.Setup
{
	[Activity(Label = "Welkom", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden)]
	public class SetupWizardView : BaseView<SetupWizardViewModel>
	{
		/// <summary>
		/// Bundle key for the pager's current page.
		/// </summary>
		private const string BundleKeyProgress = "setup-progress";
		/// <summary>
		/// Bundle key for the adapter's MaxEnabledPosition.
		/// </summary>
		private const string BundleKeyMaxEnabled = "setup-maxstep";

		private ManagableViewPager mViewPager;
		/// <summary>
		/// Indexed by pager position, and read in OnSetupPageSelected to reach the fragment cached
		/// for the selected page.
		/// </summary>
		private List<MvxPagedFragmentInfo> mPagedFragmentsSpecifications;

		private MvxConfigurableSetupFragmentWizardAdapter mPageAdapter;

		private LinearLayout backButton;
		private ImageView backgroundView;
		private ScrollView scrollView;
		private ImageView lockImageView;
		private FrameLayout page;
		/// <summary>
		/// The first pincode fragment wired to the helper, kept so OnDestroy can unsubscribe from
		/// it.
		/// </summary>
		private PincodeSetupFragment pincodeSetupFragment;
		/// <summary>
		/// One colour per page, indexed by page position in OnPageScrolled.
		/// </summary>
		private List<Color> transitionColors;

		private OperationCompany opco;

		/// <summary>
		/// Created the first time a pincode page is selected with a cached fragment, and null until
		/// then.
		/// </summary>
		private PincodePositionHelper helper;

		public SetupWizardView() : base(2131493275)
		{
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// Read once; the OperationCompany value selects the background and layout behaviour
			// below.
			opco = CompanyUtils.Current;

			SetUpTransitionColors();

			backButton = FindViewById<LinearLayout>(2131298020);
			backgroundView = FindViewById<ImageView>(2131298021);
			page = FindViewById<FrameLayout>(2131298019);
			scrollView = FindViewById<ScrollView>(2131298023);
			scrollView.Enabled = false;
			lockImageView = FindViewById<ImageView>(2131298022);
			// Stays hidden until page 1 is selected.
			lockImageView.Visibility = ViewStates.Invisible;

			lockImageView.SetImageResource(2131231223);

			if (opco != OperationCompany.iCIMS)
			{
				// Starts on the first page's colour, the same value OnPageScrolled gives for
				// position 0 at offset 0.
				scrollView.SetBackgroundColor(transitionColors[0]);
			}

			mViewPager = FindViewById<ManagableViewPager>(2131298024);
			mViewPager.PageScrolled += OnViewPagerPageScrolled;
			// If SetupAdapter has already run, when mViewPager was still null, this attaches its
			// adapter; otherwise SetupAdapter attaches it once it runs.
			mViewPager.Adapter = mPageAdapter;
			mViewPager.PageSelected += OnSetupPageSelected;

			ViewModel.OnWizardProceed += OnProceedCalled;

			// Restore state?
			if (bundle != null && RestoredData != null)
			{
				//Ensure event gets forwarded
				ViewModel?.EnsureSubribedToStepMessages();

				// Max position
				if (mPageAdapter != null)
				{
					// Set before SetCurrentItem below, so the pager moves with the restored limit
					// already in place.
					mPageAdapter.MaxEnabledPosition = RestoredData.GetInt(BundleKeyMaxEnabled);
				}

				// Progress
				int storedProgress = RestoredData.GetInt(BundleKeyProgress);
				// Jumps to the restored page without a smooth-scroll animation.
				mViewPager.SetCurrentItem(storedProgress, false);
			}

			if (backgroundView?.ViewTreeObserver != null)
			{
				backgroundView.ViewTreeObserver.GlobalLayout += OnGlobalLayoutChanged;
			}
		}

		protected override void OnViewModelSet()
		{
			// The adapter needs the view model's steps, so it is built only once InitializeTask
			// has completed.
			if (ViewModel.InitializeTask.IsCompleted)
			{
				SetupAdapter();
			}
			else
			{
				ViewModel.InitializeTask.PropertyChanged += ViewModelInitializeTaskPropertyChanged;
			}

			base.OnViewModelSet();
		}

		private void ViewModelInitializeTaskPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the IsCompleted change matters, and the adapter build is posted to the UI
			// thread because it touches the pager.
			if (e.PropertyName == nameof(ViewModel.InitializeTask.IsCompleted))
			{
				RunOnUiThread(SetupAdapter);
			}
		}

		private void SetupAdapter()
		{
			mPagedFragmentsSpecifications = new List<MvxPagedFragmentInfo>();

			// Steps of any other sub-view-model type get no page, so page positions then no longer
			// match step indexes.
			for (int i = 0; i < ViewModel.StepCount; i++)
			{
				if (ViewModel.ViewModelAt(i).GetType() == typeof(LoginWizardSubViewModel))
				{
					mPagedFragmentsSpecifications.Add(new MvxPagedFragmentInfo(typeof(RegistrationFragment), ViewModel.ViewModelAt(i)));
				}
				else if (ViewModel.ViewModelAt(i).GetType() == typeof(PincodeSetupWizardSubViewModel))
				{
					mPagedFragmentsSpecifications.Add(new MvxPagedFragmentInfo(typeof(PincodeSetupFragment), ViewModel.ViewModelAt(i)));
				}
				else if (ViewModel.ViewModelAt(i).GetType() == typeof(TouchIDWizardSubViewModel))
				{
					mPagedFragmentsSpecifications.Add(new MvxPagedFragmentInfo(typeof(FingerprintSetupFragment), ViewModel.ViewModelAt(i)));
				}
			}

			// The adapter receives the same list that OnSetupPageSelected indexes by position.
			mPageAdapter = new MvxConfigurableSetupFragmentWizardAdapter(this, SupportFragmentManager, mPagedFragmentsSpecifications);

			if (mViewPager != null)
			{
				mViewPager.Adapter = mPageAdapter;
			}
		}

		protected override void OnDestroy()
		{
			if (ViewModel != null)
			{
				// Detaches every subscription this view made, guarding the ones whose objects may
				// never have been created.
				ViewModel.InitializeTask.PropertyChanged -= ViewModelInitializeTaskPropertyChanged;
				ViewModel.OnWizardProceed -= OnProceedCalled;
			}

			if (backgroundView?.ViewTreeObserver != null)
			{
				backgroundView.ViewTreeObserver.GlobalLayout -= OnGlobalLayoutChanged;
			}

			if (pincodeSetupFragment != null && helper != null)
			{
				pincodeSetupFragment.OnBodyPositionChanged -= helper.OnPincodeSetupFragmentBodyPositionChanged;
			}

			if (mViewPager != null)
			{
				mViewPager.PageSelected -= OnSetupPageSelected;
			}

			base.OnDestroy();
		}

		void OnGlobalLayoutChanged(object sender, EventArgs e)
		{
			if (opco == OperationCompany.iCIMS)
			{
				// For this OperationCompany value, the background image is stretched to at least
				// the scroll view's measured height after each layout.
				backgroundView.SetMinimumHeight(scrollView.MeasuredHeight);
			}

			if (opco == OperationCompany.Daldaren)
			{
				// The pincode position is recalculated only after the helper exists, which means
				// after a pincode page was selected.
				if (helper != null)
					helper.CalculateCorrectPosition();
			}
		}

		private void SetUpTransitionColors()
		{
			transitionColors = new List<Color>
			{
				ThemeUtilities.ObtainThemeColor(this, 2130968972),
				ThemeUtilities.ObtainThemeColor(this, 2130968973),
				ThemeUtilities.ObtainThemeColor(this, 2130968974)
			};
		}

		protected override void OnResume()
		{
			base.OnResume();

			DependencyUtils.Resolve<IBadgeCountService>()?.ClearBadgeCount();
		}

		private void OnViewPagerPageScrolled(object sender, ViewPager.PageScrolledEventArgs e)
		{
			if (opco != OperationCompany.iCIMS)
			{
				// Colour blending is skipped for one OperationCompany value, and its background is
				// left as it is.
				OnPageScrolled(e.Position, e.PositionOffset, e.PositionOffsetPixels);
			}
		}

		private void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
		{
			Color currentColor = Color.Transparent;
			Color nextColor = Color.Transparent;

			currentColor = transitionColors[position];
			// Min clamps the next colour on the last page. For example, position 0 at offset 0.25
			// blends colour 0 toward colour 1, while position 2 blends colour 2 with itself.
			nextColor = transitionColors[System.Math.Min(position + 1, transitionColors.Count - 1)];

			Color resultColor = BackgroundTransitionUtilities.SetColorTransitioning(positionOffset, currentColor, nextColor);

			scrollView.SetBackgroundColor(resultColor);
		}

		private void OnProceedCalled(object sender, WizardPositionChangedEventArgs args)
		{
			if (mPageAdapter != null)
				mPageAdapter.MaxEnabledPosition = args.ToPosition + 1;

			if (mViewPager != null)
			{
				mViewPager.SetCurrentItem(args.ToPosition + 1, true);
			}
		}

		private void OnSetupPageSelected(object sender, ViewPager.PageSelectedEventArgs selectionArguments)
		{
			// The view model is told about every page change, whether it came from OnProceedCalled
			// or from the user.
			ViewModel.UpdatePosition(selectionArguments.Position);

			// The back button shows on pages 0 and 1 and is hidden from page 2 on.
			backButton.Visibility = selectionArguments.Position <= 1? ViewStates.Visible : ViewStates.Invisible;

			//Musn't go lower than currentPosition
			if (mPageAdapter != null && mPageAdapter.MaxEnabledPosition < selectionArguments.Position)
			{
				mPageAdapter.MaxEnabledPosition = selectionArguments.Position;
			}

			MvxPagedFragmentInfo fragmentInfo = mPagedFragmentsSpecifications[selectionArguments.Position];

			// A page whose fragment is not cached yet gets no initial focus and no pincode wiring
			// for this selection.
			if (fragmentInfo != null && fragmentInfo.CachedFragment != null)
			{
				if (fragmentInfo.CachedFragment is IFocussableFragment)
				{
					((IFocussableFragment)fragmentInfo.CachedFragment).ApplyInitialFocus();
				}

				var pincodeFragment = (fragmentInfo.CachedFragment as PincodeSetupFragment);
				if (pincodeFragment != null)
				{
					// The helper is wired to the first pincode fragment only, and later selections
					// reuse it.
					if (pincodeSetupFragment == null)
					{
						helper = new PincodePositionHelper(lockImageView, backgroundView);
						pincodeFragment.OnBodyPositionChanged += helper.OnPincodeSetupFragmentBodyPositionChanged;
						pincodeSetupFragment = pincodeFragment;
					}
				}
			}

			// The lock image shows only on page 1.
			lockImageView.Visibility = selectionArguments.Position == 1 ? ViewStates.Visible : ViewStates.Invisible;
		}

		protected override void OnSaveInstanceState(Bundle outState)
		{
			if (mPageAdapter != null)
			{
				// Values are written only when their objects exist; on restore, Bundle.GetInt
				// returns 0 for a missing key.
				outState.PutInt(BundleKeyMaxEnabled, mPageAdapter.MaxEnabledPosition);
			}

			if (mViewPager != null)
			{
				outState.PutInt(BundleKeyProgress, mViewPager.CurrentItem);
			}

			base.OnSaveInstanceState(outState);
		}

		protected override bool IsSecured => false;

		public override bool HandleBackPress()
		{
			// Back is always consumed here, and the view model's BackCommand decides what happens.
			ViewModel?.BackCommand?.Execute();

			return true;
		}

		public override AndroidX.Fragment.App.Fragment GetCurrentlyShownFragment()
		{
			// Returns the adapter item for the pager's current page, or null without a pager or
			// adapter.
			return mViewPager != null ? mPageAdapter?.GetItem(mViewPager.CurrentItem) : null;
		}
	}
}
