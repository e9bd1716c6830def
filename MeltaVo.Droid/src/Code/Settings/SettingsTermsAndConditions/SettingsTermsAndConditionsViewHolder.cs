/*
 * Terms and conditions row holder. Its constructor finds the row's NavigationalListItem and sets
 * it not clickable, so that view does not take taps itself. Binding comes from ListViewViewHolder.
 */
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MileFen.Droid.Source.Molecules.ListItems;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MeltaVo.Droid.Code.Settings.SettingsTermsAndConditions
{
    public class SettingsTermsAndConditionsViewHolder : ListViewViewHolder
    {
        public SettingsTermsAndConditionsViewHolder(View view, IMvxAndroidBindingContext context) : base(view, context)
        {
            var navigationalListItem = view.FindViewById<NavigationalListItem>(Resource.Id.listitem_settingstermsandconditions_navigationallistitem);
            navigationalListItem.Clickable = false;
        }
    }
}
