/*
 * Export schedule option row. Once it is bound, a tap on its radio button selector runs the bound
 * AppSettingItem's ClickCommand, with that item as the parameter.
 */
using System.Threading.Tasks;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.Selectors;
using MeltaVo.Core.Code.Settings.Common.Models;

namespace MeltaVo.Droid.Code.Settings.SettingsSchedule.SettingsExportSchedule
{
    public class SettingsExportScheduleItemViewHolder : ListViewViewHolder
    {
        RadioButtonSelector _radioButtonSelector;

        /// <summary>
        /// Returns a newly built command on each read.
        /// </summary>
        private IMvxAsyncCommand ItemClickedCommand => new MvxAsyncCommand(ItemClicked);

        public SettingsExportScheduleItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
            _radioButtonSelector = view.FindViewById<RadioButtonSelector>(Resource.Id.listitem_settingsexportscheduleitem_radiobuttonselector);

            // Deferred until the DataContext is first set, so the selector gets its command only
            // after an item is bound.
            this.DelayBind(() =>
            {
                _radioButtonSelector.ClickCommand = ItemClickedCommand;
            });
        }

        private async Task ItemClicked()
        {
            // Contexts that are not an AppSettingItem leave the tap unhandled.
            if (DataContext is AppSettingItem appSetting)
            {
                await appSetting.ClickCommand?.ExecuteAsync(appSetting);
            }
        }
    }
}
