/*
 * Tells the MvvmCross RecyclerView which row layout to inflate for each kind of schedule entry.
 * SelectItemViewType turns an item object into a view-type number, and GetItemLayoutId turns that
 * number into a layout. The two switches must stay in step: 0 LoadOlder, 1 Week, 2 Shift, 3 Empty,
 * 4 LoadMore.
 */
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using MeltaVo.Core.Code.Schedule.Common;
using MeltaVo.Droid;

namespace MeltaVo.Droid.Code.Schedule.ScheduleTabs.ScheduleOverview
{
	public class ShiftsTemplateSelector : MvxTemplateSelector<object>
	{
		public override int GetItemLayoutId(int fromViewType)
		{
			switch (fromViewType)
			{
				case 0:
					return Resource.Layout.rgnanytime_schedule_overview_fragmentitemloadolder;
				case 1:
					return Resource.Layout.rgnanytime_schedule_overview_fragmentitemweek;
				case 2:
					return Resource.Layout.rgnanytime_schedule_overview_fragmentitemshift;
				case 3:
					return Resource.Layout.rgnanytime_schedule_overview_fragmentitemempty;
				case 4:
					return Resource.Layout.rgnanytime_schedule_overview_fragmentitemloadmore;
				default:
					// Any other view type yields -1, which is not a layout id.
					return -1;
			}
		}

		protected override int SelectItemViewType(object forItemObject)
		{
			// Type patterns never match null, so a null item falls through to -1, as does any item
			// of an unlisted type.
			switch (forItemObject)
			{
				case LoadOlder loadOlder:
					return 0;
				case Week week:
					return 1;
				case Shift shift:
					return 2;
				case Empty empty:
					return 3;
				case LoadMore loadMore:
					return 4;
				default:
					return -1;
			}
		}
	}
}
