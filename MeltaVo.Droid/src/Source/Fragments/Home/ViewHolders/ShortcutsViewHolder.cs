/*
 * Plain recycler view holder that exposes the shortcuts widget card found in its layout, so an
 * adapter can configure it directly.
 */
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Droid.Source.Widgets;

namespace MeltaVo.Droid.Source.Fragments.Home.ViewHolders
{
    public class ShortcutsViewHolder : RecyclerView.ViewHolder
    {
        public ShortcutsWidgetCardView ShortcutsCard { get; private set; }

        public ShortcutsViewHolder(View view) : base(view)
        {
            ShortcutsCard = view.FindViewById<ShortcutsWidgetCardView>(Resource.Id.shortcutsWidget);
        }
    }
}
