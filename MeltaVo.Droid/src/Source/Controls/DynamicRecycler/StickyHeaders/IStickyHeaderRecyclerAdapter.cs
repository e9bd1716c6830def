/*
 * Adapter contract for sticky headers: it reports an item count and a header id for each position,
 * and creates and binds header view holders.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace MeltaVo.Droid.Source.Controls.DynamicRecycler.StickyHeaders
{
    public interface IStickyHeaderRecyclerAdapter
    {
        int ItemCount { get; }
        long GetHeaderId(int position);
        RecyclerView.ViewHolder OnCreateHeaderViewHolder(ViewGroup parent);
        void OnBindHeaderViewHolder(RecyclerView.ViewHolder viewHolder, int position);
    }
}
