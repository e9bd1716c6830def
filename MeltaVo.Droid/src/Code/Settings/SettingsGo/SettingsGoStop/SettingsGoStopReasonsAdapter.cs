/*
 * Supplies the rows for the stop-reasons list, inflating each row under its own MvvmCross binding
 * context and wrapping it in a reasons view holder.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Droid.Code.Common.Modals;
using Object = Java.Lang.Object;

namespace MeltaVo.Droid.Code.Settings.SettingsGo.SettingsGoStop
{
	public class SettingsGoStopReasonsAdapter: ListViewAdapter
	{
		public SettingsGoStopReasonsAdapter(IMvxAndroidBindingContext bindingContext): base(bindingContext){}
		
		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
			return new SettingsGoStopReasonsViewHolder(
				context.BindingInflate(Resource.Layout.settings_go_stop_modal_item, parent, false),
				context
			);
		}

		public override int GetItemViewType(
			int position
		)
		{
			// Each position reports its own view type, so a holder is never recycled for a row at
			// a different position.
			return position;
		}
	}
}
