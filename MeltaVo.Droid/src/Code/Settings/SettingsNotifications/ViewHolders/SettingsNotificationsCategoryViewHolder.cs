/*
 * Holds a notification category row. Binding and all other behaviour come from ListViewViewHolder.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MeltaVo.Droid.Code.Settings.SettingsNotifications.ViewHolders
{
    public class SettingsNotificationsCategoryViewHolder : ListViewViewHolder
    {
        public SettingsNotificationsCategoryViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context) { }
    }
}
