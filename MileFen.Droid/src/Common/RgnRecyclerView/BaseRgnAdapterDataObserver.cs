using AndroidX.RecyclerView.Widget;
using MileFen.Droid.Source.Molecules.ListViews;

namespace MileFen.Droid.Source.Common.RgnRecyclerView
{
    /// <summary>
    /// Watches an adapter's data and refreshes the list view (its empty view) when it changes.
    /// </summary>
    public class BaseRgnAdapterDataObserver : RecyclerView.AdapterDataObserver
    {
        private readonly ListView _listView;

        public BaseRgnAdapterDataObserver(ListView listView)
        {
            _listView = listView;
        }

        public override void OnChanged() => Refresh();
        public override void OnItemRangeInserted(int positionStart, int itemCount) => Refresh();
        public override void OnItemRangeRemoved(int positionStart, int itemCount) => Refresh();

        private void Refresh()
        {
            _listView?.RefreshEmptyView();
        }
    }
}
