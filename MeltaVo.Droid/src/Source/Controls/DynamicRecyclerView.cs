/*
 * In its constructor, builds a frame that holds a swipe-refresh layout holding a RecyclerView, and
 * passes the refresh gesture on as OnSwipeRefresh. SetAdapter moves one data observer onto the new
 * adapter, so any change the adapter reports can end the refresh indicator. Each scroll event runs
 * a load-more check that fires only with a listener, a DynamicRecyclerViewAdapter that has load
 * more enabled, and a LinearLayoutManager showing the last position. Load-more switching lives on
 * that adapter, so DisableLoadMore and ReEnableLoadMore do nothing for other adapter types.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MeltaVo.Droid.Source.Controls.DynamicRecycler;
using MeltaVo.Droid.Source.Controls.DynamicRecycler.LoadMOre;
using MeltaVo.Droid.Source.Controls.DynamicRecycler.Subcontrols;

namespace MeltaVo.Droid.Source.Controls
{
    /// <summary>
    /// Recycler view inside a pull-to-refresh layout, with a load-more trigger when the last item
    /// comes into view. With ShouldStopRefreshingOnDataChanges the refresh indicator stops as soon
    /// as the adapter reports new data.
    /// </summary>
    public class DynamicRecyclerView : FrameLayout
    {
        private DynamicRecyclerViewVerticalSwipeRefreshLayout _swipeRefreshLayout;
        private RecyclerView.Adapter _adapter;
        private DataChangeObserver _dataObserver;
        private IOnLoadMoreListener _loadMoreListener;

        public event EventHandler OnSwipeRefresh;

        public DynamicRecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public DynamicRecyclerView(Context context) : this(context, null) { }

        public DynamicRecyclerView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

        public DynamicRecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            // The null attrs means the inner layout takes no XML attributes from this view.
            _swipeRefreshLayout = new DynamicRecyclerViewVerticalSwipeRefreshLayout(context, null);
            // Raised again with this view as sender, so subscribers never see the inner layout.
            _swipeRefreshLayout.Refresh += (sender, e) => OnSwipeRefresh?.Invoke(this, EventArgs.Empty);
            RecyclerView = new RecyclerView(context);
            // One listener for the whole life of the view; it calls OnScrolled on every scroll
            // step, so that check runs often.
            RecyclerView.AddOnScrollListener(new LoadMoreScrollListener(this));
            // The recycler fills the refresh layout, which in turn fills this frame.
            _swipeRefreshLayout.AddView(RecyclerView, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            AddView(_swipeRefreshLayout, new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public RecyclerView RecyclerView { get; private set; }

        /// <summary>
        /// True by default: any insert, removal or change the adapter reports stops the indicator,
        /// even one not caused by a refresh.
        /// </summary>
        public bool ShouldStopRefreshingOnDataChanges { get; set; } = true;

        public bool SwipeRefreshEnabled
        {
            get => _swipeRefreshLayout.Enabled;
            set => _swipeRefreshLayout.Enabled = value;
        }

        public bool IsRefreshing
        {
            get => _swipeRefreshLayout.Refreshing;
            set => _swipeRefreshLayout.Refreshing = value;
        }

        /// <summary>
        /// False when there is no adapter or it is of another type.
        /// </summary>
        public bool UsesParallaxHeaders => (_adapter as DynamicRecyclerViewAdapter)?.HasHeaderView ?? false;

        public void SetRefresherColorSchemeColors(params int[] colors)
        {
            _swipeRefreshLayout.SetColorSchemeColors(colors);
        }

        public void SetLayoutManager(RecyclerView.LayoutManager layoutManager)
        {
            RecyclerView.SetLayoutManager(layoutManager);
        }

        public void SetAdapter(RecyclerView.Adapter adapter)
        {
            // Unregistering from the old adapter first stops it from ending this view's refresh
            // once it has been replaced; the single observer is made the first time it is needed
            // and then reused.
            if (_adapter != null && _dataObserver != null)
                _adapter.UnregisterAdapterDataObserver(_dataObserver);
            _adapter = adapter;
            if (_adapter != null)
                _adapter.RegisterAdapterDataObserver(_dataObserver ??= new DataChangeObserver(this));
            // A null adapter is passed on as well, which empties the RecyclerView.
            RecyclerView.SetAdapter(adapter);
        }

        public void SetLoadMoreListener(IOnLoadMoreListener listener)
        {
            _loadMoreListener = listener;
        }

        public void DisableLoadMore()
        {
            if (_adapter is DynamicRecyclerViewAdapter dynamicAdapter)
                dynamicAdapter.LoadMoreEnabled = false;
        }

        public void ReEnableLoadMore(View loadMoreView)
        {
            if (_adapter is DynamicRecyclerViewAdapter dynamicAdapter)
            {
                // The load-more view is set first, then load more is turned back on.
                dynamicAdapter.CustomLoadMoreView = loadMoreView;
                dynamicAdapter.LoadMoreEnabled = true;
            }
        }

        private void OnDataChanged()
        {
            if (ShouldStopRefreshingOnDataChanges)
                _swipeRefreshLayout.Refreshing = false;
        }

        private void OnScrolled()
        {
            // Nothing happens without a listener, with another adapter type, or while load more is
            // off.
            if (_loadMoreListener == null || !(_adapter is DynamicRecyclerViewAdapter dynamicAdapter) || !dynamicAdapter.LoadMoreEnabled)
                return;
            // Layout managers that are not a LinearLayoutManager (GridLayoutManager is one) give
            // -1, which never passes the test below because itemCount must be positive.
            var lastVisible = (RecyclerView.GetLayoutManager() as LinearLayoutManager)?.FindLastVisibleItemPosition() ?? -1;
            var itemCount = _adapter.ItemCount;
            // With 20 items and position 19 visible this calls LoadMore(20, 19); there is no flag
            // here, so each later scroll event while 19 stays visible calls it again, and the
            // listener has to cope with repeats.
            if (itemCount > 0 && lastVisible >= itemCount - 1)
                _loadMoreListener.LoadMore(itemCount, lastVisible);
        }

        private class DataChangeObserver : RecyclerView.AdapterDataObserver
        {
            private readonly DynamicRecyclerView _owner;

            public DataChangeObserver(DynamicRecyclerView owner) { _owner = owner; }

            /// <summary>
            /// Whole-set changes, range changes, inserts and removals each end the refresh; moves
            /// are not overridden here.
            /// </summary>
            public override void OnChanged() => _owner.OnDataChanged();
            public override void OnItemRangeChanged(int positionStart, int itemCount) => _owner.OnDataChanged();
            public override void OnItemRangeInserted(int positionStart, int itemCount) => _owner.OnDataChanged();
            public override void OnItemRangeRemoved(int positionStart, int itemCount) => _owner.OnDataChanged();
        }

        private class LoadMoreScrollListener : RecyclerView.OnScrollListener
        {
            private readonly DynamicRecyclerView _owner;

            public LoadMoreScrollListener(DynamicRecyclerView owner) { _owner = owner; }

            /// <summary>
            /// dx and dy are ignored, so the check runs for scrolling in either direction.
            /// </summary>
            public override void OnScrolled(RecyclerView recyclerView, int dx, int dy) => _owner.OnScrolled();
        }
    }
}
