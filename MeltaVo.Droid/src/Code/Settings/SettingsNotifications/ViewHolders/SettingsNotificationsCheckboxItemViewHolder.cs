/*
 * Row for a checkbox-type notification setting. It sets the content container's side padding in
 * code. Once the row is bound, taps on the checkbox selector are routed to the bound setting's own
 * ClickCommand, with the setting passed as the parameter.
 */
using System.Threading.Tasks;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.Containers;
using MileFen.Droid.Source.Molecules.Headers;
using MileFen.Droid.Source.Molecules.ListViews;
using MileFen.Droid.Source.Molecules.Selectors;
using MeltaVo.Core.Code.Settings.Common.Models;

namespace MeltaVo.Droid.Code.Settings.SettingsNotifications.ViewHolders
{
    public class SettingsNotificationsCheckboxItemViewHolder : ListViewViewHolder
    {
        CheckBoxSelector _checkBoxSelector;

        /// <summary>
        /// Each read builds a new MvxAsyncCommand around ItemClicked.
        /// </summary>
        private IMvxAsyncCommand ItemClickedCommand => new MvxAsyncCommand(ItemClicked);

        public SettingsNotificationsCheckboxItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context) 
        {
            _checkBoxSelector = view.FindViewById<CheckBoxSelector>(Resource.Id.listitem_settingsnotificationscheckboxitem_checkboxselector);

            var containerContent = view.FindViewById<Container>(Resource.Id.listitem_settingsnotificationscheckboxitem_container_content);
            containerContent.PaddingLeft = (float)new MileFen.Core.Common.Models.OpcoOverrideDimension(20, 0, 20);
            containerContent.PaddingRight = (float)new MileFen.Core.Common.Models.OpcoOverrideDimension(20, 0, 20);

            // DelayBind postpones the assignment until the row's DataContext is first set, so the
            // command is attached only once an item is bound.
            this.DelayBind(() =>
            {
                _checkBoxSelector.ClickCommand = ItemClickedCommand;
            });
        }

        private async Task ItemClicked()
        {
            // Rows whose DataContext is not an AppSettingItem ignore the tap.
            if (DataContext is AppSettingItem appSetting)
            {
                await appSetting.ClickCommand?.ExecuteAsync(appSetting);
            }
        }
    }
}
