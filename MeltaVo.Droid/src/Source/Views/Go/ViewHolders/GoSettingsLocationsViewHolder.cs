/*
 * Looks up the category, city and postal code text views of one location row once, when the row is
 * created, so GoSettingsLocationsAdapter can fill them on every bind without repeating
 * FindViewById. An ID missing from the inflated layout leaves its property null.
 */
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;

namespace MeltaVo.Droid.Source.Views.Go.ViewHolders
{
    public class GoSettingsLocationsViewHolder : RecyclerView.ViewHolder
    {
        public TextView CategoryTextView { get; private set; }
        public TextView CityTextView { get; private set; }
        public TextView PostalCodeTextView { get; private set; }

        public GoSettingsLocationsViewHolder(View itemView) : base(itemView)
        {
            CategoryTextView = itemView.FindViewById<TextView>(Resource.Id.item_go_settings_category_textview);
            CityTextView = itemView.FindViewById<TextView>(Resource.Id.item_go_settings_city_textview);
            PostalCodeTextView = itemView.FindViewById<TextView>(Resource.Id.item_go_settings_postalcode_textview);
        }

    }
}
