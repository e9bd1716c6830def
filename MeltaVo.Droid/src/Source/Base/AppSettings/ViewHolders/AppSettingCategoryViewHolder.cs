/*
 * Holds a category header row's title and info text views, found once in the constructor so the
 * adapter's binding can set them directly on each rebind.
 */
using Android.Views;

using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Source.Base.AppSettings.ViewHolders
{
    public class AppSettingCategoryViewHolder : RecyclerView.ViewHolder
    {
        public AppSettingCategoryViewHolder(View view) : base(view)
        {
            TitleTextView = view.FindViewById<AppCompatTextView>(Resource.Id.app_setting_category_title);
            InfoTextView = view.FindViewById<AppCompatTextView>(Resource.Id.app_setting_category_info);
        }

        public AppCompatTextView TitleTextView { get; private set; }
        public AppCompatTextView InfoTextView { get; private set; }
    }
}
