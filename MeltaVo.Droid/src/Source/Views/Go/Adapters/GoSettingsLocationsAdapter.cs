/*
 * Feeds a RecyclerView with one row per entry in GoSettingsData.GoLocations, inflating a single
 * row layout and filling its category, postal code and city text views through
 * GoSettingsLocationsViewHolder. Assigning GoSettingsData replaces the source and calls
 * NotifyDataSetChanged, so the list redraws from the new data.
 */
using Android.Content;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using MeltaVo.Core.Model.GoRegistration;
using MeltaVo.Droid.Source.Views.Go.ViewHolders;

namespace MeltaVo.Droid.Source.Views.Go.Adapters
{
    public class GoSettingsLocationsAdapter : RecyclerView.Adapter
    {
        private LayoutInflater mInflater;
        private GoSettingsData mGoSettingsData;

        public GoSettingsLocationsAdapter(Android.Content.Context context)
        {
            mInflater = LayoutInflater.From(context);
        }

        /// <summary>
        /// Null data or a null GoLocations list gives zero rows, so the list stays empty until data
        /// is assigned.
        /// </summary>
        public override int ItemCount => GoSettingsData?.GoLocations?.Count ?? 0;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var locationsHolder = holder as GoSettingsLocationsViewHolder;
            var locationsObject = GoSettingsData.GoLocations[position];
            // The category label gets a one-based index suffix, so the row at position 0 with
            // category name "Location" reads "Location 1".
            locationsHolder.CategoryTextView.Text = $"{locationsObject.CategoryName} {position+1}";
            locationsHolder.PostalCodeTextView.Text = locationsObject.PostalCode;
            locationsHolder.CityTextView.Text = locationsObject.City;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = mInflater.Inflate(Resource.Layout.view_item_go_settings_single_item_locations, parent, false);
            GoSettingsLocationsViewHolder vh = new GoSettingsLocationsViewHolder(itemView);
            return vh;
        }

        public GoSettingsData GoSettingsData
        {
            get => mGoSettingsData;
            set
            {
                mGoSettingsData = value;
                // Any assignment triggers a full rebind of every visible row, even if the same
                // object is assigned again.
                NotifyDataSetChanged();
            }
        }
    }
}
