/*
 * Wraps an MvvmCross recycler view with a binding adapter and reports viewed items, refreshes and
 * reaching the end of the list, each both as an event and as a command. Setting Items rebinds the
 * adapter, moves the collection-changed subscription to the new collection, updates the empty view
 * and reports every item as viewed; after that, only newly added items are reported. A scroll
 * listener calls LoadMoreIfNeeded after each scroll, and it fires once the last item is visible.
 * Pull-to-refresh works only after SetRefreshLayout hands over a layout whose Refresh event drives
 * OnRefresh.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Commands;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MileFen.Core.Definitions.Molecules.EmptyViews;
using MileFen.Core.Definitions.Molecules.ListView;
using MileFen.Core.Enums;
using MileFen.Droid.Source.Extentions;

namespace MileFen.Droid.Source.Molecules.ListViews
{
    /// <summary>
    /// The design system's list: a recycler view showing Items through its adapter, with
    /// spacing between rows, an optional empty view shown while there are no items, pull to
    /// refresh through a ListViewRefreshLayout and load-more when the end is reached.
    /// </summary>
    public class ListView : MvxRecyclerView, IListView
    {
        private IEmptyView _emptyView;
        private bool _enableEmptyView = true;
        private bool _enablePullToRefresh;
        private bool _isRefreshing;
        private float _spacing;
        private float _padding;
        private ListViewRefreshLayout _refreshLayout;
        /// <summary>
        /// The observed collection is kept separately so the handler can be removed from the old
        /// collection when Items is replaced.
        /// </summary>
        private INotifyCollectionChanged _observedItems;
        private IEnumerable _items;

        public ListView(Context context) : this(context, null)
        {
        }

        public ListView(Context context, IAttributeSet attributes) : base(context, attributes, 0, new ListViewAdapter(
            new MvxAndroidBindingContext(context, new MvxSimpleLayoutInflaterHolder(LayoutInflater.From(context)))))
        {
            // Only this constructor adds the load-more listener; the context-only constructor
            // chains here, but the JNI handle constructor does not.
            AddOnScrollListener(new LoadMoreScrollListener(this));
        }

        protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<IList> OnItemsViewed;
        public event EventHandler<object> OnLoadMore;
        public event EventHandler OnStartRefreshing;

        public IMvxAsyncCommand<IList> ItemsViewedCommand { get; set; }
        public IMvxAsyncCommand LoadMoreCommand { get; set; }
        public IMvxAsyncCommand RefreshCommand { get; set; }

        public bool IsHidden
        {
            get => Visibility == ViewStates.Gone;
            set => Visibility = value ? ViewStates.Gone : ViewStates.Visible;
        }

        public IEmptyView EmptyView
        {
            get => _emptyView;
            set
            {
                _emptyView = value;
                UpdateEmptyView();
            }
        }

        public IEnumerable Items
        {
            get => _items;
            set
            {
                // Unsubscribing first means the old collection no longer updates this list once it
                // has been replaced.
                if (_observedItems != null) _observedItems.CollectionChanged -= OnItemsChanged;
                _items = value;
                _observedItems = value as INotifyCollectionChanged;
                if (_observedItems != null) _observedItems.CollectionChanged += OnItemsChanged;
                ItemsSource = value;
                UpdateEmptyView();
                // Reports the whole new collection as viewed; an empty or null collection reports
                // nothing.
                ReportViewedItems();
            }
        }

        public float Spacing
        {
            get => _spacing;
            set
            {
                _spacing = value;
                RequestLayout();
            }
        }

        public float Padding
        {
            get => _padding;
            set
            {
                _padding = value;
                // The dp value is converted to pixels once and applied equally to all four sides.
                var pixels = (int)Context.DpToPixels(value);
                SetPadding(pixels, pixels, pixels, pixels);
            }
        }

        public bool OverScroll
        {
            get => OverScrollMode != OverScrollMode.Never;
            set => OverScrollMode = value ? OverScrollMode.Always : OverScrollMode.Never;
        }

        public bool ShowDivider { get; set; }

        public bool EnableEmptyView
        {
            get => _enableEmptyView;
            set
            {
                _enableEmptyView = value;
                UpdateEmptyView();
            }
        }

        public bool EnableLoadMore { get; set; }

        public bool EnablePullToRefresh
        {
            get => _enablePullToRefresh;
            set
            {
                _enablePullToRefresh = value;
                // The flag is stored even when no refresh layout is attached, and SetRefreshLayout
                // applies it later.
                if (_refreshLayout != null) _refreshLayout.Enabled = value;
            }
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                _isRefreshing = value;
                // As with EnablePullToRefresh, the stored value is pushed to the layout only if
                // one is attached.
                if (_refreshLayout != null) _refreshLayout.Refreshing = value;
            }
        }

        public bool IsLoadingMore { get; set; }

        public ListViewItemAnimationStyle ItemAnimationStyle { get; set; }

        public void ScrollToTop()
        {
            ScrollToPosition(0);
        }

        /// <summary>
        /// Hands pull-to-refresh to the given layout: its refresh starts RefreshCommand.
        /// </summary>
        public void SetRefreshLayout(ListViewRefreshLayout refreshLayout)
        {
            // Detaching from the previous layout prevents one refresh from running OnRefresh
            // twice; passing null just detaches.
            if (_refreshLayout != null) _refreshLayout.Refresh -= OnRefresh;
            _refreshLayout = refreshLayout;
            if (_refreshLayout == null) return;
            _refreshLayout.Enabled = _enablePullToRefresh;
            _refreshLayout.Refresh += OnRefresh;
        }

        private async void OnRefresh(object sender, EventArgs e)
        {
            // If RefreshCommand is null, the flag is set and cleared almost at once, but
            // OnStartRefreshing still fires.
            IsRefreshing = true;
            OnStartRefreshing?.Invoke(this, EventArgs.Empty);
            try
            {
                if (RefreshCommand != null) await RefreshCommand.ExecuteAsync();
            }
            finally
            {
                // The finally block clears IsRefreshing whether the command completes or throws,
                // so the refresh spinner stops either way.
                IsRefreshing = false;
            }
        }

        internal void LoadMoreIfNeeded()
        {
            // IsLoadingMore is only read here, so the caller has to set it while loading;
            // otherwise every scroll that shows the last item fires again.
            if (!EnableLoadMore || IsLoadingMore || !(GetLayoutManager() is LinearLayoutManager layoutManager)) return;
            var count = Adapter?.ItemCount ?? 0;
            // With 20 items, a last visible position of 19 goes on to load more, while 18 returns;
            // an empty adapter never triggers.
            if (count == 0 || layoutManager.FindLastVisibleItemPosition() < count - 1) return;
            OnLoadMore?.Invoke(this, null);
            LoadMoreCommand?.ExecuteAsync();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateEmptyView();
            // Only additions are reported as viewed; removals and resets, whose NewItems is null,
            // only update the empty view.
            if (e.NewItems != null && e.NewItems.Count > 0) ReportViewedItems(e.NewItems);
        }

        private void ReportViewedItems(IList items = null)
        {
            // With no argument, the whole Items collection is copied into a list, and a null or
            // empty result reports nothing.
            items ??= _items?.Cast<object>().ToList();
            if (items == null || items.Count == 0) return;
            OnItemsViewed?.Invoke(this, items);
            ItemsViewedCommand?.ExecuteAsync(items);
        }

        /// <summary>
        /// Shows or hides the empty view again after the adapter's data changed.
        /// </summary>
        public void RefreshEmptyView() => UpdateEmptyView();

        /// <summary>
        /// The empty view is shown instead of the list while it is enabled and there are no items:
        /// put in the list's place (beside it in its parent, with its layout) and the list hidden.
        /// </summary>
        private void UpdateEmptyView()
        {
            if (!(_emptyView is View emptyView)) return;
            // Any() stops at the first element, so checking for emptiness does not enumerate the
            // whole collection.
            var isEmpty = _items == null || !_items.Cast<object>().Any();
            var showEmptyView = _enableEmptyView && isEmpty;
            // The empty view is inserted into the parent only once, at the list's current index
            // and with the list's layout parameters, so it takes the list's slot; if the list has
            // no parent yet, only the visibilities change.
            if (emptyView.Parent == null && Parent is ViewGroup parent) parent.AddView(emptyView, parent.IndexOfChild(this), LayoutParameters);
            emptyView.Visibility = showEmptyView ? ViewStates.Visible : ViewStates.Gone;
            // The list and the empty view always get opposite visibilities, so exactly one of them
            // is shown.
            Visibility = showEmptyView ? ViewStates.Gone : ViewStates.Visible;
        }

        private class LoadMoreScrollListener : OnScrollListener
        {
            private readonly ListView _listView;

            public LoadMoreScrollListener(ListView listView)
            {
                _listView = listView;
            }

            public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
                base.OnScrolled(recyclerView, dx, dy);
                // This runs after every scroll in either direction, and LoadMoreIfNeeded itself
                // decides whether the end has been reached.
                _listView.LoadMoreIfNeeded();
            }
        }
    }
}
