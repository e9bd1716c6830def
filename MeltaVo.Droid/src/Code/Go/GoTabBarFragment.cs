/*
 * Hosts the Go area's two tabs in the main view's content frame, pairing a top tab bar with a
 * ViewPager and two onboarding bottom sheets. OnCreateView inflates the bound layout, gives the
 * pager to the inherited ViewPager property, builds the tab buttons and then applies all bindings
 * to GoTabBarSubViewModel. The selected tab is bound to the view model's CurrentIndex, and whether
 * each bottom sheet is hidden depends on an onboarding state flag.
 */
using System.Collections.Generic;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.ViewPager.Widget;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

using MileFen.Core.Definitions.Molecules.ToggleButtons;
using MileFen.Droid.Source.Molecules.BottomSheets;
using MileFen.Droid.Source.Molecules.Loaders;
using MileFen.Droid.Source.Molecules.TabBars;
using MileFen.Droid.Source.Molecules.ToggleButtons;
using MileFen.Droid.Source.Molecules.ToggleButtons.TextToggleButtons;
using MeltaVo.Core.Code.Go.GoTabBar;
using MeltaVo.Core.Code.Main;
using MeltaVo.Droid.Code.Common.Converters;
using MeltaVo.Droid.Code.Common.TabBar;

using static AndroidX.ViewPager.Widget.ViewPager;

namespace MeltaVo.Droid.Code.Go
{
	[Register("meltavo.droid.code.go.GoTabBarFragment")]
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
	public class GoTabBarFragment : BaseTabBarFragment<GoTabBarSubViewModel>
	{
		private View _rootView;
		private TabBar _topTabBar;
		private BlockingLoader _blockingLoader;
		private TextToggleButton _jobsTextToggleButton;
		private TextToggleButton _myJobsTextToggleButton;
		private ListItemSingleTextButtonBottomSheet _listItemSingleTextButtonBottomSheet;
		private TextImageBottomSheet _textImageBottomSheet;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			// The binding context must exist before BindingInflate, which attaches the bindings
			// declared in the layout to it.
			this.EnsureBindingContextIsSet();

			_rootView = this.BindingInflate(Resource.Layout.GoTabBarFragment, null);

			ViewPager = _rootView.FindViewById<ViewPager>(Resource.Id.GoTabBarFragment_ViewPager);
			_topTabBar = _rootView.FindViewById<TabBar>(Resource.Id.goTabBarFragment_topTabBar);
			_listItemSingleTextButtonBottomSheet = _rootView.FindViewById<ListItemSingleTextButtonBottomSheet>(Resource.Id.goTabBarFragment_listItemSingleTextButtonBottomSheet);
			_textImageBottomSheet = _rootView.FindViewById<TextImageBottomSheet>(Resource.Id.goTabBarFragment_textImageBottomSheet);

			_blockingLoader = new BlockingLoader(Context);

			// This must come before SetDataBinding, because the toggle buttons bound there are
			// only created in ConstructTopTabBar.
			ConstructTopTabBar();

			SetDataBinding();

			return _rootView;
		}

		private void ConstructTopTabBar()
		{
			// Buttons are added jobs first, then my jobs, so the jobs button is at position 0 and
			// my jobs at position 1 of the list handed to the tab bar.
			var toggleButtons = new List<IToggleButton>();

			_jobsTextToggleButton = new TextToggleButton(Context);
			toggleButtons.Add(_jobsTextToggleButton);

			_myJobsTextToggleButton = new TextToggleButton(Context);
			toggleButtons.Add(_myJobsTextToggleButton);

			_topTabBar.SetToggleButtons(toggleButtons);
		}

		private void SetDataBinding()
		{
			MvxFluentBindingDescriptionSet<GoTabBarFragment, GoTabBarSubViewModel> set = this.CreateBindingSet<GoTabBarFragment, GoTabBarSubViewModel>();

			// Base
			set.Bind(_blockingLoader).For(p => p.Active).To(vm => vm.LoaderTaskContinueOnboarding.IsNotCompleted);
			// The blocking loader above is active while LoaderTaskContinueOnboarding has not
			// completed; CurrentIndex ties the tab bar's selected tab to the view model.
			set.Bind(_topTabBar).For(v => v.CurrentIndex).To(vm => vm.CurrentIndex);

			// Top TabBar buttons
			set.Bind(_jobsTextToggleButton).For(v => v.TextChecked).To(vm => vm.OverviewTabButtonText);
			// Checked and unchecked text are bound to the same value, so a tab keeps the same
			// label whether or not it is selected.
			set.Bind(_jobsTextToggleButton).For(v => v.TextUnchecked).To(vm => vm.OverviewTabButtonText);
			set.Bind(_myJobsTextToggleButton).For(v => v.TextChecked).To(vm => vm.MyJobsTabButtonText);
			set.Bind(_myJobsTextToggleButton).For(v => v.TextUnchecked).To(vm => vm.MyJobsTabButtonText);

			// Top Bottomsheet
			set.Bind(_listItemSingleTextButtonBottomSheet).For(v => v.FirstTextButtonText).To(vm => vm.PendingOnboardingOngoingButtonText);
			set.Bind(_listItemSingleTextButtonBottomSheet).For(v => v.FirstTextButtonCommand).To(vm => vm.PendingOnboardingCommand);
			set.Bind(_listItemSingleTextButtonBottomSheet).For(v => v.ListItemText).To(vm => vm.PendingOnboardingOngoingext);
			set.Bind(_listItemSingleTextButtonBottomSheet).For(v => v.ListItemImage).To(vm => vm.PendingOnboardingStartedImageResource);
			set.Bind(_listItemSingleTextButtonBottomSheet).For(v => v.ListItemImageColor).To(vm => vm.PendingOnboardingListItemImageColor);
			set.Bind(_listItemSingleTextButtonBottomSheet).For(v => v.ListItemTextColor).To(vm => vm.PendingOnboardingListItemTextColor);
			// The flag goes through InversedBooleanValueConverter rather than straight to
			// IsHidden, so IsOnboardingInProgress true gives IsHidden false and the sheet is shown
			// while onboarding is in progress.
			set.Bind(_listItemSingleTextButtonBottomSheet).For(v => v.IsHidden).To(vm => vm.IsOnboardingInProgress).WithConversion<InversedBooleanValueConverter>();

			set.Bind(_textImageBottomSheet).For(v => v.TextFieldText).To(vm => vm.PendingOnboardingNotStartedText);
			set.Bind(_textImageBottomSheet).For(v => v.ImageViewResource).To(vm => vm.PendingOnboardingNotStartedImageResource);
			// The same inversion applies here: IsOnboardingRequested true leaves the text and
			// image sheet visible, and false hides it.
			set.Bind(_textImageBottomSheet).For(v => v.IsHidden).To(vm => vm.IsOnboardingRequested).WithConversion<InversedBooleanValueConverter>();

			set.Apply();
		}
	}
}
