/*
 * Wraps one stop-reason row and forwards taps on its checkmark selector to the bound reason item's
 * command, passing that item's index.
 */
using System;
using System.Threading.Tasks;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MeltaVo.Core.Code.Settings.SettingsGo.SettingsGoStop;
using MileFen.Droid.Source.Molecules.Selectors;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MeltaVo.Droid.Code.Settings.SettingsGo.SettingsGoStop
{
	public class SettingsGoStopReasonsViewHolder : ListViewViewHolder
	{
		private CheckMarkSelector _checkMarkSelector;

		public SettingsGoStopReasonsViewHolder(
			View view, IMvxAndroidBindingContext context
		) : base(view, context)
		{
			_checkMarkSelector = view.FindViewById<CheckMarkSelector>(Resource.Id.settings_go_stop_modal_item_selector);
			// DelayBind defers this wiring until the holder's binding context receives its data.
			this.DelayBind(() =>
			{
				_checkMarkSelector.ClickCommand = ItemClickedCommand;
			});

		}
		
		private IMvxAsyncCommand ItemClickedCommand => new MvxAsyncCommand(ItemClicked);
		
		private async Task ItemClicked()
		{
			// DataContext is read at tap time; if it is not a GoStopReasonItem, the tap does
			// nothing.
			if (DataContext is GoStopReasonItem item)
			{
				await item.ControlClickedCommand.ExecuteAsync(item.Index);
			}
		}
	}
}
