/*
 * Caches the category and description text views of a Go settings row for
 * GoSettingsProfileAdapter, which uses this one holder for both header and content layouts. A
 * layout lacking one of the IDs leaves that property null.
 */
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;

namespace MeltaVo.Droid.Source.Views.Go.ViewHolders
{
    public class GoSettingsProfileViewHolder : RecyclerView.ViewHolder
    {
        public TextView CategoryTextView { get; private set; }
        public TextView DescriptionTextView { get; private set; }

        public GoSettingsProfileViewHolder(View itemView) : base(itemView)
        {
            CategoryTextView = itemView.FindViewById<TextView>(Resource.Id.item_go_settings_other_info_category_textview);
            DescriptionTextView = itemView.FindViewById<TextView>(Resource.Id.item_go_settings_other_info_description_textview);
        }

    }
}
