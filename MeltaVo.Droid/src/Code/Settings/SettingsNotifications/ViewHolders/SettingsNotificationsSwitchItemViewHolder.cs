/*
 * Row for a switch-type notification setting. The content container's side padding is set in code.
 * Once the row has a DataContext, taps on the switch selector are forwarded to the bound
 * AppSettingItem's ClickCommand, with that item as the argument.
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
    public class SettingsNotificationsSwitchItemViewHolder : ListViewViewHolder
    {
        SwitchSelector _switchSelector;

        /// <summary>
        /// A fresh MvxAsyncCommand wrapping ItemClicked is created on every read.
        /// </summary>
        private IMvxAsyncCommand ItemClickedCommand => new MvxAsyncCommand(ItemClicked);

        public SettingsNotificationsSwitchItemViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context) 
        {
            _switchSelector = view.FindViewById<SwitchSelector>(Resource.Id.listitem_settingsnotificationsswitchitem_switchselector);

            var containerContent = view.FindViewById<Container>(Resource.Id.listitem_settingsnotificationscheckboxitem_container_content);
            containerContent.PaddingLeft = (float)new MileFen.Core.Common.Models.OpcoOverrideDimension(20, 0, 20);
            containerContent.PaddingRight = (float)new MileFen.Core.Common.Models.OpcoOverrideDimension(20, 0, 20);

            // The command is assigned inside DelayBind, so it is set after the first DataContext
            // arrives rather than during construction.
            this.DelayBind(() =>
            {
                _switchSelector.ClickCommand = ItemClickedCommand;
            });
        }

        private async Task ItemClicked()
        {
            // Only AppSettingItem contexts are forwarded; any other context makes the tap a no-op.
            if (DataContext is AppSettingItem appSetting)
            {
                await appSetting.ClickCommand?.ExecuteAsync(appSetting);
            }
        }
    }
}
