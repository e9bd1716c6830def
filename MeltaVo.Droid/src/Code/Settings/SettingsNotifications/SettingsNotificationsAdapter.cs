/*
 * Builds the rows of the notification settings list, choosing a layout and view holder from the
 * type of the item bound at each position. GetItemViewType returns the position itself, so the
 * viewType passed to OnCreateViewHolder is a list index, and the item is read from ItemsSource at
 * that index. Categories get a category row, switch-type setting items get a switch row, and every
 * other item gets a checkbox row.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.Extensions;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;
using MeltaVo.Core.Code.Settings.Common.Models;
using MeltaVo.Droid.Code.Settings.SettingsNotifications.ViewHolders;

namespace MeltaVo.Droid.Code.Settings.SettingsNotifications
{
    public class SettingsNotificationsAdapter : ListViewAdapter
    {
        public SettingsNotificationsAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext) { }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            // Because viewType equals the position, viewType 3 reads the fourth item of
            // ItemsSource.
            var item = ItemsSource.ElementAt(GetItemViewType(viewType));

            if (item is AppSettingCategory)
            {
                return new SettingsNotificationsCategoryViewHolder(bindingContext.BindingInflate(Resource.Layout.listitem_settingsnotificationscategory, parent, false), bindingContext);
            }
            else if (item is AppSettingItem itemAsSetting && itemAsSetting.AppSettingItemType == Core.Code.Settings.Common.Models.AppSettingItemType.Switch)
            {
                return new SettingsNotificationsSwitchItemViewHolder(bindingContext.BindingInflate(Resource.Layout.listitem_settingsnotificationsswitchitem, parent, false), bindingContext);
            }

            return new SettingsNotificationsCheckboxItemViewHolder(bindingContext.BindingInflate(Resource.Layout.listitem_settingsnotificationscheckboxitem, parent, false), bindingContext);
        }

        public override int GetItemViewType(int position) => position;
    }
}
