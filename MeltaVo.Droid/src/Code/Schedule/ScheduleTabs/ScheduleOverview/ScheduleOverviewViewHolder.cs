/*
 * View holder for one shift row in the schedule overview. The constructor finds the row's child
 * views and hooks their clicks to handlers. Those handlers run the async commands passed in by the
 * creator, with the bound Shift as the parameter. Styling, bindings and behaviour are deferred
 * through DelayBind until a data context arrives. The bindings push tint colours from the Shift
 * onto the toggle, check and chevron images. Dispose removes the click handlers that the
 * constructor attached.
 */
using System;
using MileFen.Droid.Source.Atoms.Buttons;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Atoms.FeedbackTextFields;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.Loaders;
using MeltaVo.Core.Code.Schedule.Common;
using View = Android.Views.View;
using ImageView = MileFen.Droid.Source.Atoms.ImageViews.ImageView;
using MileFen.Droid.Source.Molecules.ToggleButtons.ImageToggleButtons;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Android.Graphics;
using MileFen.Droid.Source.Molecules.Pills;
using MvvmCross.Commands;
using MileFen.Droid.Source.Atoms.Dividers;
using Context = Android.Content.Context;
using MileFen.Droid.Source.Molecules.Buttons.DefaultButtons;

namespace MeltaVo.Droid.Code.Schedule.ScheduleTabs.ScheduleOverview
{
	public class ScheduleOverviewViewHolder : ListViewViewHolder
	{
		private readonly ImageToggleButtonSmall _selectedImageToggleButton;
		private readonly ImageView _checkImageView;
		private readonly FeedbackTextField _timeFeedBackTextField;
		private readonly SecondarySmallDefaultButton _declineButton;
		private readonly PrimarySmallDefaultButton _acceptButton;
		private readonly ImageView _navigationImageView;
		private readonly DefaultDivider _divider;
		private readonly LinearLayout _overlay;
		private readonly Pill _shiftOfferedPill;
		private readonly Container _buttonContainer;
		private readonly Container _toggleContainer;
		/// <summary>
		/// Commands supplied by the creator. Each one receives the row's DataContext cast to Shift,
		/// which is null when the DataContext is not a Shift.
		/// </summary>
		private readonly IMvxAsyncCommand<Shift> _shiftChecked;
		private readonly IMvxAsyncCommand<Shift> _declineTapped;
		private readonly IMvxAsyncCommand<Shift> _acceptTapped;
		private readonly IMvxAsyncCommand<Shift> _itemClick;

		public ScheduleOverviewViewHolder(View view, IMvxAndroidBindingContext bindingContext, Context context, IMvxAsyncCommand<Shift> onShiftChecked, IMvxAsyncCommand<Shift> onDeclineTapped, IMvxAsyncCommand<Shift> onAcceptTapped, IMvxAsyncCommand<Shift> itemClick) : base(view, bindingContext)
		{
			// The item layout must contain each of these ids. A missing id leaves its field null,
			// and the Click subscriptions below would then throw.
			_selectedImageToggleButton = view.FindViewById<ImageToggleButtonSmall>(Resource.Id.itemShiftViewSelectedToggleButton);
			_checkImageView = view.FindViewById<ImageView>(Resource.Id.itemShiftViewSelectedChevron);
			_timeFeedBackTextField = view.FindViewById<FeedbackTextField>(Resource.Id.itemShiftViewAdditionalInfoFeedbackTextField);
			_declineButton = view.FindViewById<SecondarySmallDefaultButton>(Resource.Id.itemShiftViewSecondaryDefaultButton);
			_acceptButton = view.FindViewById<PrimarySmallDefaultButton>(Resource.Id.itemShiftViewPrimaryDefaultButton);
			_navigationImageView = view.FindViewById<ImageView>(Resource.Id.scheduleOverviewItemNavigationView);
			_divider = view.FindViewById<DefaultDivider>(Resource.Id.itemShiftViewDivider);
			_overlay = view.FindViewById<LinearLayout>(Resource.Id.itemContainerView);
			_shiftOfferedPill = view.FindViewById<Pill>(Resource.Id.itemShiftViewPill);
			_buttonContainer = view.FindViewById<Container>(Resource.Id.itemShiftViewButtonContainer);
			_toggleContainer = view.FindViewById<Container>(Resource.Id.itemShiftViewToggleContainer);

			_shiftChecked = onShiftChecked;
			_declineTapped = onDeclineTapped;
			_acceptTapped = onAcceptTapped;
			_itemClick = itemClick;

			// Named methods are used rather than lambdas so that Dispose can detach the same
			// delegates.
			_selectedImageToggleButton.Click += OnShiftChecked;
			_declineButton.Click += OnDeclineShift;
			_acceptButton.Click += OnAcceptShift;
			_overlay.Click += OnOverlayClick;

			// DelayBind holds this work until the binding context receives a data context, so the
			// binding set below has a Shift source to bind to.
			this.DelayBind(() =>
			{
				SetStyling();
				SetBindings();
				SetBehaviour();
			});
		}

		protected override void Dispose(bool disposing)
		{
			// Handlers are detached only on explicit disposal. The null checks cover fields whose
			// views were not found.
			if (disposing)
			{
				if (_selectedImageToggleButton != null)
				{
					_selectedImageToggleButton.Click -= OnShiftChecked;
				}

				if (_declineButton != null)
				{
					_declineButton.Click -= OnDeclineShift;
				}

				if (_acceptButton != null)
				{
					_acceptButton.Click -= OnAcceptShift;
				}

				if (_overlay != null)
				{
					_overlay.Click -= OnOverlayClick;
				}
			}

			base.Dispose(disposing);
		}

		protected override void OnItemViewClick(object sender, EventArgs e)
		{
			// Unlike the button handlers, this call has no null check, so the holder must be built
			// with a non-null itemClick.
			_itemClick.ExecuteAsync(DataContext as Shift);
		}

		private void SetBindings()
		{
			// The binding set has this holder as its target and Shift as its source. Each Bind
			// maps a view property to a Shift property, and Apply activates them together.
			MvxFluentBindingDescriptionSet<ScheduleOverviewViewHolder, Shift> set = this.CreateBindingSet<ScheduleOverviewViewHolder, Shift>();

			set.Bind(_selectedImageToggleButton).For(x => x.ImageTintIdleChecked).To(m => m.ImageTintIdleCheckedColor);
			set.Bind(_selectedImageToggleButton).For(x => x.ImageTintIdleUnchecked).To(m => m.ImageTintIdleUncheckedColor);
			set.Bind(_selectedImageToggleButton).For(x => x.ImageTintDisabled).To(m => m.ImageTintDisabledColor);

			set.Bind(_checkImageView).For(x => x.ImageTintColor).To(m => m.ImageViewSelectedColor);
			set.Bind(_navigationImageView).For(x => x.ImageTintColor).To(m => m.ChevronTintColor);

			set.Apply();
		}

		private void SetStyling()
		{
			_timeFeedBackTextField.TextSize = 18;

			_checkImageView.ImageResource = "basic_check";
			_checkImageView.SetPadding(0, 15, 0, 15);

			_navigationImageView.ImageResource = "arrows_chevron_right";

			// A white background at half alpha on the item container view. Alpha on a view also
			// applies to its children.
			_overlay.SetBackgroundColor(Color.White);
			_overlay.Alpha = .5F;

			_shiftOfferedPill.PaddingTop = 5;
			_shiftOfferedPill.PaddingBottom = 5;

			_toggleContainer.PaddingRight = -10;
			// Bottom padding equals the larger idle shadow height of the two buttons. For example,
			// shadows of 4 and 6 give a padding of 6, so the taller shadow has room inside the
			// container.
			_buttonContainer.PaddingBottom = Math.Max(_declineButton.ShadowHeightIdle, _acceptButton.ShadowHeightIdle);
		}

		private void OnOverlayClick(object sender, EventArgs e)
		{
		}

		private void SetBehaviour()
		{
			_timeFeedBackTextField.EnableTransitionAnimations = false;
		}

		private void OnShiftChecked(object sender, EventArgs e)
		{
			// When the command is null, nothing runs. The returned Task is not awaited, so the
			// click handler returns at once.
			_shiftChecked?.ExecuteAsync(DataContext as Shift);
		}

		private void OnDeclineShift(object sender, EventArgs e)
		{
			_declineTapped?.ExecuteAsync(DataContext as Shift);
		}

		private void OnAcceptShift(object sender, EventArgs e)
		{
			_acceptTapped?.ExecuteAsync(DataContext as Shift);
		}
	}
}
