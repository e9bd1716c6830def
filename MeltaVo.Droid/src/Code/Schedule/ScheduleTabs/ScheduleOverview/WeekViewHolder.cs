/*
 * View holder for a week header row in the schedule overview. The constructor looks up the row's
 * container, week-number text, refresh text, shifts-changed image and overlay from the inflated
 * view, then calls SetStyling straight away. There are no bindings or click handlers set up here.
 */
using System;
using Android.Widget;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Atoms.ImageViews;
using MileFen.Droid.Source.Atoms.TextFields;
using MileFen.Droid.Source.Molecules.ListViews;
using Context = Android.Content.Context;
using View = Android.Views.View;
using ImageView = MileFen.Droid.Source.Atoms.ImageViews.ImageView;
using MileFen.Droid;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MeltaVo.Droid.Code.Schedule.ScheduleTabs.ScheduleOverview
{
	public class WeekViewHolder : ListViewViewHolder
	{
		private readonly Container _weekContainer;
		private readonly BodyMTextField _weekNumberTextField;
		private readonly BodySTextField _weekRefreshTextField;
		private readonly ImageView _shiftsChangedImageView;
		private readonly LinearLayout _overlay;

		public WeekViewHolder(View view, IMvxAndroidBindingContext bindingContext, Context context) : base(view, bindingContext)
		{
			// Each id must exist in the week item layout, or the matching field stays null.
			_weekContainer = view.FindViewById<Container>(Resource.Id.itemWeekViewContainer);
			_weekNumberTextField = view.FindViewById<BodyMTextField>(Resource.Id.itemWeekViewNumberTextField);
			_weekRefreshTextField = view.FindViewById<BodySTextField>(Resource.Id.itemWeekViewShiftsChangedTextField);
			_shiftsChangedImageView = view.FindViewById<ImageView>(Resource.Id.itemWeekViewShiftsChangedImageView);
			_overlay = view.FindViewById<LinearLayout>(Resource.Id.itemWeekViewOverlay);

			// SetStyling runs directly in the constructor, not through DelayBind as in the shift
			// row holder, so it does not wait for a data context.
			SetStyling();
		}

		private void SetStyling()
		{
		}

		protected override void OnItemViewClick(object sender, EventArgs e)
		{
		}
	}
}
