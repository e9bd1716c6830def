/*
 * Wraps the adapter's shared footer text view as a row; it adds no state or behaviour of its own.
 */
using Android.Views;

using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Source.Base.AppSettings.ViewHolders
{
    public class AppSettingFooterViewHolder : RecyclerView.ViewHolder
    {
        public AppSettingFooterViewHolder(View view) : base(view)
        {
        }
    }
}
