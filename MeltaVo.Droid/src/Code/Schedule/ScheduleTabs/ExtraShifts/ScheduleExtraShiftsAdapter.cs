/*
 * Keeps track of the view holders that are currently bound, so a caller can refresh their
 * countdown text without rebinding the list. Each row is inflated from the extra-shifts item
 * layout with its own binding context. A holder is added to a list when it is bound and removed
 * when it is recycled. RequestCountdownTextUpdate walks that list and calls UpdateCountdownText on
 * each holder, logging any exception and moving on to the next one.
 */
using System;
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Utils;
using MeltaVo.Droid;
using Object = Java.Lang.Object;
using View = Android.Views.View;
using ViewGroup = Android.Views.ViewGroup;

namespace MeltaVo.Droid.Code.Schedule.ScheduleTabs.ExtraShifts
{
	public class ScheduleExtraShiftsAdapter : ListViewAdapter
	{
		/// <summary>
		/// Holders that are bound and not yet recycled; OnBindViewHolder adds to it, OnViewRecycled
		/// removes from it, and RequestCountdownTextUpdate reads it.
		/// </summary>
		private List<ScheduleExtraShiftsViewHolder> _visibleViewHolders = new List<ScheduleExtraShiftsViewHolder>();
		
		public ScheduleExtraShiftsAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
		{
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			// Each row gets its own binding context, which shares the adapter's layout inflater
			// holder, so its bindings stay apart from other rows.
			IMvxAndroidBindingContext itemBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
			// attachToRoot is false because the RecyclerView attaches the returned view itself.
			View view = itemBindingContext.BindingInflate(Resource.Layout.rgnanytime_schedule_extra_shifts_fragment_item, parent, false);

			return new ScheduleExtraShiftsViewHolder(view, itemBindingContext);
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			// A position at or past ItemCount is neither bound nor tracked.
			if (position >= ItemCount)
			{
				return;
			}

			base.OnBindViewHolder(holder, position);

			_visibleViewHolders?.Add(holder as ScheduleExtraShiftsViewHolder);
		}

		public override void OnViewRecycled(Object holder)
		{
			var scheduleExtraShiftsViewHolder = holder as ScheduleExtraShiftsViewHolder;

			// Removing a holder that is not in the list leaves the list unchanged.
			_visibleViewHolders?.Remove(scheduleExtraShiftsViewHolder);
						
			base.OnViewRecycled(holder);
		}
				
		/// <summary>
		/// Go over all visible viewholders and update the countdown text
		/// </summary>
		public void RequestCountdownTextUpdate()
		{
			if (_visibleViewHolders == null)
			{
				return;
			}

			foreach (ScheduleExtraShiftsViewHolder viewHolder in _visibleViewHolders)
			{
				// Each call is wrapped on its own, so one failing holder does not stop the
				// remaining holders from updating.
				try
				{
					viewHolder.UpdateCountdownText();
				}
				catch (Exception ex)
				{
					LogTrace.TaggedTrace("ExtraShiftsAdapter", "RequestCountdownTextUpdate exception", ex);
				}
			}
		}
	}
}
