/*
 * Row holder for the settings overview list. Its constructor marks the inner NavigationalListItem
 * as not clickable, so that view does not take taps as its own clicks.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MeltaVo.Droid.Code.Settings.SettingsOverview
{
    public class SettingsOverviewViewHolder : ListViewViewHolder
    {
        public SettingsOverviewViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
            var navigationalListItem = view.FindViewById<NavigationalListItem>(Resource.Id.listitem_navigationallistitem);

            navigationalListItem.Clickable = false;
        }
    }
}
