// Stands in for AndroidX.RecyclerView and AndroidX.ViewPager: RecyclerView creates and binds a view holder for every
// adapter item (no recycling, nothing drawn) and re-binds on the adapter's notifications; ViewPager instantiates the
// pages around the current one through its PagerAdapter and raises PageSelected/PageScrolled.
using System;
using Android;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;
        public const long NoId = -1;
        public const int Horizontal = 0;

        Adapter _adapter;
        LayoutManager _layout;
        ItemAnimator _animator = new DefaultItemAnimator();
        readonly List<ItemDecoration> _decorations = new List<ItemDecoration>();
        readonly List<OnScrollListener> _scrollListeners = new List<OnScrollListener>();
        readonly List<ViewHolder> _holders = new List<ViewHolder>();
        readonly Observer _observer;
        bool _layoutScheduled;

        public RecyclerView(Context context) : this(context, null) { }
        public RecyclerView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public RecyclerView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { _observer = new Observer(this); }
        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { _observer = new Observer(this); }

        public Adapter GetAdapter() => _adapter;
        public virtual void SetAdapter(Adapter adapter)
        {
            // Unlike the real RecyclerView, which only requests a layout and creates holders for
            // visible items as it scrolls, this stub rebuilds synchronously and creates and binds
            // one holder for every adapter item.
            if (_adapter != null) { _adapter.UnregisterAdapterDataObserver(_observer); _adapter.OnDetachedFromRecyclerView(this); }
            _adapter = adapter;
            if (_adapter != null) { _adapter.RegisterAdapterDataObserver(_observer); _adapter.OnAttachedToRecyclerView(this); }
            Rebuild();
        }
        public LayoutManager GetLayoutManager() => _layout;
        public virtual void SetLayoutManager(LayoutManager layout) { _layout = layout; if (layout != null) layout.RecyclerView = this; ScheduleRebuild(); }
        /// <summary>
        /// The animator is stored but never called here; the real RecyclerView runs item add,
        /// remove, move and change animations through it.
        /// </summary>
        public void SetItemAnimator(ItemAnimator animator) => _animator = animator;
        /// <summary>
        /// Decorations are kept but never asked for offsets or drawn, unlike the real class, which
        /// applies GetItemOffsets to each child.
        /// </summary>
        public void AddItemDecoration(ItemDecoration decor) => _decorations.Add(decor);
        public void AddOnScrollListener(OnScrollListener listener) => _scrollListeners.Add(listener);
        public void RemoveOnScrollListener(OnScrollListener listener) => _scrollListeners.Remove(listener);
        public void ClearOnScrollListeners() => _scrollListeners.Clear();
        public bool IsComputingLayout { get; private set; }
        public event EventHandler<ScrollEventArgs> ScrollEvent;

        public virtual void OnScrolled(int dx, int dy) { }

        void DispatchScrolled(int dx, int dy)
        {
            OnScrolled(dx, dy);
            foreach (var l in _scrollListeners.ToList()) l.OnScrolled(this, dx, dy);
            ScrollEvent?.Invoke(this, new ScrollEventArgs(this, dx, dy));
        }

        public virtual void ScrollToPosition(int position) { _layout?.ScrollToPosition(position); DispatchScrolled(0, 0); }
        public virtual void SmoothScrollToPosition(int position)
        {
            if (_layout != null) _layout.SmoothScrollToPosition(this, new State(), position);
            else DispatchScrolled(0, 0);
        }
        /// <summary>
        /// The real SmoothScrollBy animates over time; this stub jumps at once and reports one
        /// scroll of the full distance.
        /// </summary>
        public void SmoothScrollBy(int dx, int dy) { ScrollBy(dx, dy); DispatchScrolled(dx, dy); }
        public override void ScrollBy(int x, int y) { base.ScrollBy(x, y); }
        /// <summary>
        /// The real check compares scroll offset with content extent; here scrolling down is
        /// reported as possible whenever any holder exists.
        /// </summary>
        public override bool CanScrollVertically(int direction) => _layout?.CanScrollVertically() == true && (direction < 0 ? ScrollY > 0 : _holders.Count > 0);

        public int GetChildAdapterPosition(View child) { var h = GetChildViewHolder(child); return h?.AdapterPosition ?? NoPosition; }
        public ViewHolder GetChildViewHolder(View child) => _holders.FirstOrDefault(h => h.ItemView == child);
        /// <summary>The view holders currently bound, in adapter order.</summary>
        public IReadOnlyList<ViewHolder> ViewHolders => _holders;

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            IsComputingLayout = true;
            try
            {
                // The real RecyclerView always delegates child layout to its LayoutManager; this
                // stub calls OnLayoutChildren only for subclasses that override it and then stacks
                // the children itself.
                if (_layout != null && _layout.OverridesLayout) _layout.OnLayoutChildren(new Recycler(), new State { ItemCountValue = _adapter?.ItemCount ?? 0 });
                LayoutChildrenPlain();
            }
            finally { IsComputingLayout = false; }
        }
        internal override bool StacksChildren => true;
        internal override bool StacksHorizontally => (_layout as LinearLayoutManager)?.Orientation == Horizontal;
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => p is MarginLayoutParams m ? new LayoutParams(m) : new LayoutParams(p);

        void ScheduleRebuild()
        {
            if (_layoutScheduled) return;
            _layoutScheduled = true;
            AndroidHost.Post(() => { _layoutScheduled = false; Rebuild(); });
        }

        /// <summary>One bound view holder per adapter item, as children in adapter order.</summary>
        internal void Rebuild()
        {
            foreach (var h in _holders.ToList())
            {
                if (h.ItemView != null && h.ItemView.Parent == this) { RemoveView(h.ItemView); _adapter?.OnViewDetachedFromWindow(h); }
                _adapter?.OnViewRecycled(h);
                h.Owner = null; h.Position = NoPosition;
            }
            _holders.Clear();
            if (_adapter == null) return;
            int count = _adapter.ItemCount;
            for (int i = 0; i < count; i++)
            {
                var h = CreateAndBind(i);
                if (h == null) continue;
                _holders.Add(h);
                if (h.ItemView.Parent is ViewGroup p) p.RemoveView(h.ItemView);
                AddView(h.ItemView);
                _adapter.OnViewAttachedToWindow(h);
            }
            DispatchScrolled(0, 0);
        }

        ViewHolder CreateAndBind(int position)
        {
            var type = _adapter.GetItemViewType(position);
            var h = _adapter.CreateViewHolder(this, type);
            if (h == null) return null;
            h.Owner = this;
            h.ItemViewType = type;
            h.Position = position;
            h.ItemId = _adapter.HasStableIds ? _adapter.GetItemId(position) : NoId;
            _adapter.BindViewHolder(h, position);
            return h;
        }

        internal void ItemsChanged(int start, int count)
        {
            if (_adapter == null) return;
            foreach (var h in _holders.Where(h => h.Position >= start && h.Position < start + count).ToList())
            {
                if (h.Position < _adapter.ItemCount) _adapter.BindViewHolder(h, h.Position);
            }
        }

        sealed class Observer : AdapterDataObserver
        {
            readonly RecyclerView _rv;
            public Observer(RecyclerView rv) { _rv = rv; }
            public override void OnChanged() => _rv.Rebuild();
            public override void OnItemRangeChanged(int positionStart, int itemCount) => _rv.ItemsChanged(positionStart, itemCount);
            /// <summary>
            /// The real class applies inserts and removes as targeted, animated updates; this stub
            /// rebuilds every holder in one posted callback.
            /// </summary>
            public override void OnItemRangeInserted(int positionStart, int itemCount) => _rv.ScheduleRebuild();
            public override void OnItemRangeRemoved(int positionStart, int itemCount) => _rv.ScheduleRebuild();
        }

        public class ScrollEventArgs : EventArgs
        {
            public ScrollEventArgs(RecyclerView rv, int dx, int dy) { RecyclerView = rv; Dx = dx; Dy = dy; }
            public RecyclerView RecyclerView { get; } public int Dx { get; } public int Dy { get; }
        }

        // ---- nested types ----

        public abstract class ViewHolder : Java.Lang.Object
        {
            internal RecyclerView Owner;
            internal int Position = NoPosition;
            protected ViewHolder(View itemView) { ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null"); }
            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public View ItemView { get; set; }
            /// <summary>
            /// The real AdapterPosition can return NoPosition while adapter updates are pending;
            /// here it is always the position last bound.
            /// </summary>
            public int AdapterPosition => Position;
            public int ItemViewType { get; internal set; }
            public long ItemId { get; internal set; } = NoId;
            public override string ToString() => GetType().Name + "{position=" + Position + "}";
        }

        public abstract class Adapter : Java.Lang.Object
        {
            readonly List<AdapterDataObserver> _observers = new List<AdapterDataObserver>();
            protected Adapter() { }
            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual void OnBindViewHolder(ViewHolder holder, int position, IList<Java.Lang.Object> payloads) => OnBindViewHolder(holder, position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => NoId;
            /// <summary>
            /// The stub has no SetHasStableIds, so this is always false and GetItemId is never
            /// called, unlike the real adapter.
            /// </summary>
            public bool HasStableIds { get; private set; }
            public virtual void OnViewAttachedToWindow(Java.Lang.Object holder) { }
            public virtual void OnViewDetachedFromWindow(Java.Lang.Object holder) { }
            public virtual void OnViewRecycled(Java.Lang.Object holder) { }
            public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView) { }
            public virtual void OnDetachedFromRecyclerView(RecyclerView recyclerView) { }
            public ViewHolder CreateViewHolder(ViewGroup parent, int viewType) => OnCreateViewHolder(parent, viewType);
            public void BindViewHolder(ViewHolder holder, int position) { holder.Position = position; OnBindViewHolder(holder, position, new List<Java.Lang.Object>()); }
            /// <summary>
            /// The real adapter throws IllegalStateException when an observer is registered twice;
            /// this stub ignores the duplicate.
            /// </summary>
            public virtual void RegisterAdapterDataObserver(AdapterDataObserver observer) { if (!_observers.Contains(observer)) _observers.Add(observer); }
            public virtual void UnregisterAdapterDataObserver(AdapterDataObserver observer) => _observers.Remove(observer);
            void Each(Action<AdapterDataObserver> a) { foreach (var o in _observers.ToList()) a(o); }
            public void NotifyDataSetChanged() => Each(o => o.OnChanged());
            public void NotifyItemChanged(int position) => Each(o => o.OnItemRangeChanged(position, 1));
            public void NotifyItemRangeChanged(int positionStart, int itemCount) => Each(o => o.OnItemRangeChanged(positionStart, itemCount));
            public void NotifyItemInserted(int position) => Each(o => o.OnItemRangeInserted(position, 1));
            public void NotifyItemRangeInserted(int positionStart, int itemCount) => Each(o => o.OnItemRangeInserted(positionStart, itemCount));
            public void NotifyItemRemoved(int position) => Each(o => o.OnItemRangeRemoved(position, 1));
            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => Each(o => o.OnItemRangeRemoved(positionStart, itemCount));
        }

        public abstract class AdapterDataObserver : Java.Lang.Object
        {
            protected AdapterDataObserver() { }
            public virtual void OnChanged() { }
            public virtual void OnItemRangeChanged(int positionStart, int itemCount) { }
            public virtual void OnItemRangeInserted(int positionStart, int itemCount) { }
            public virtual void OnItemRangeRemoved(int positionStart, int itemCount) { }
        }

        public class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(MarginLayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
        }

        public sealed class Recycler : Java.Lang.Object
        {
        }

        public class State : Java.Lang.Object
        {
            internal int ItemCountValue;
            internal bool StructureChanged;
            public bool DidStructureChange() => StructureChanged;
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            protected ItemDecoration() { }
            public virtual void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state) => outRect.Set(0, 0, 0, 0);
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            protected OnScrollListener() { }
            protected OnScrollListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView RecyclerView;
            protected LayoutManager() { }
            protected LayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            internal virtual bool OverridesLayout => GetType().GetMethod(nameof(OnLayoutChildren))?.DeclaringType != typeof(LayoutManager) && !(this is LinearLayoutManager && GetType().GetMethod(nameof(OnLayoutChildren))?.DeclaringType == typeof(LinearLayoutManager));
            public virtual bool CanScrollVertically() => false;
            public virtual bool CanScrollHorizontally() => false;
            public int ChildCount => RecyclerView?.ChildCount ?? 0;
            public View GetChildAt(int index) => RecyclerView?.GetChildAt(index);
            public int ItemCount => RecyclerView?.GetAdapter()?.ItemCount ?? 0;
            public int Width => RecyclerView?.Width ?? 0;
            public int Height => RecyclerView?.Height ?? 0;
            public int PaddingLeft => RecyclerView?.PaddingLeft ?? 0;
            public int PaddingRight => RecyclerView?.PaddingRight ?? 0;
            public int PaddingTop => RecyclerView?.PaddingTop ?? 0;
            public int PaddingBottom => RecyclerView?.PaddingBottom ?? 0;
            public bool IsSmoothScrolling { get; private set; }
            public virtual void OnLayoutChildren(Recycler recycler, State state) { }
            public virtual void ScrollToPosition(int position) { }
            public virtual void SmoothScrollToPosition(RecyclerView recyclerView, State state, int position) { }
            public void StartSmoothScroll(SmoothScroller smoothScroller)
            {
                smoothScroller.AttachedLayoutManager = this;
                IsSmoothScrolling = true;
                // The real smooth scroller animates toward the target; this stub posts a single
                // jump through ScrollToPosition.
                AndroidHost.Post(() => { IsSmoothScrolling = false; RecyclerView?.ScrollToPosition(smoothScroller.TargetPosition); });
            }
            public virtual bool SupportsPredictiveItemAnimations() => false;
            public virtual IParcelable OnSaveInstanceState() => null;
            public virtual void OnRestoreInstanceState(IParcelable state) { }
        }

        public abstract class SmoothScroller : Java.Lang.Object
        {
            internal RecyclerView.LayoutManager AttachedLayoutManager;
            protected SmoothScroller() { }
            public int TargetPosition { get; set; } = NoPosition;
            public virtual RecyclerView.LayoutManager LayoutManager => AttachedLayoutManager;
            public virtual PointF ComputeScrollVectorForPosition(int targetPosition) => (LayoutManager as IScrollVectorProvider)?.ComputeScrollVectorForPosition(targetPosition);
            public interface IScrollVectorProvider { PointF ComputeScrollVectorForPosition(int targetPosition); }
        }

        public abstract class ItemAnimator : Java.Lang.Object
        {
            protected ItemAnimator() { }
            public long RemoveDuration { get; set; } = 120;
            public long MoveDuration { get; set; } = 250;
            public long ChangeDuration { get; set; } = 250;
            public abstract bool AnimateAppearance(ViewHolder viewHolder, ItemHolderInfo preLayoutInfo, ItemHolderInfo postLayoutInfo);
            public abstract bool AnimateChange(ViewHolder oldHolder, ViewHolder newHolder, ItemHolderInfo preLayoutInfo, ItemHolderInfo postLayoutInfo);
            public abstract bool AnimateDisappearance(ViewHolder viewHolder, ItemHolderInfo preLayoutInfo, ItemHolderInfo postLayoutInfo);
            public abstract bool AnimatePersistence(ViewHolder viewHolder, ItemHolderInfo preLayoutInfo, ItemHolderInfo postLayoutInfo);
            public abstract void EndAnimation(ViewHolder item);
            public abstract void EndAnimations();
            public abstract bool IsRunning { get; }
            public abstract void RunPendingAnimations();
            public void DispatchAnimationFinished(ViewHolder viewHolder) => OnAnimationFinished(viewHolder);
            public void DispatchAnimationStarted(ViewHolder viewHolder) => OnAnimationStarted(viewHolder);
            public void DispatchAnimationsFinished() { }
            public virtual void OnAnimationFinished(ViewHolder viewHolder) { }
            public virtual void OnAnimationStarted(ViewHolder viewHolder) { }

            public class ItemHolderInfo : Java.Lang.Object
            {
                public int Left { get; set; }
                public int Top { get; set; }
            }
        }
    }

    public abstract class SimpleItemAnimator : RecyclerView.ItemAnimator
    {
        public override bool AnimateAppearance(RecyclerView.ViewHolder viewHolder, ItemHolderInfo preLayoutInfo, ItemHolderInfo postLayoutInfo) { DispatchAnimationFinished(viewHolder); return false; }
        public override bool AnimateChange(RecyclerView.ViewHolder oldHolder, RecyclerView.ViewHolder newHolder, ItemHolderInfo preLayoutInfo, ItemHolderInfo postLayoutInfo) { DispatchAnimationFinished(oldHolder); return false; }
        public override bool AnimateDisappearance(RecyclerView.ViewHolder viewHolder, ItemHolderInfo preLayoutInfo, ItemHolderInfo postLayoutInfo) { DispatchAnimationFinished(viewHolder); return false; }
        public override bool AnimatePersistence(RecyclerView.ViewHolder viewHolder, ItemHolderInfo preLayoutInfo, ItemHolderInfo postLayoutInfo) { DispatchAnimationFinished(viewHolder); return false; }
    }

    public class DefaultItemAnimator : SimpleItemAnimator
    {
        public override void EndAnimation(RecyclerView.ViewHolder item) { }
        public override void EndAnimations() { }
        public override bool IsRunning => false;
        public override void RunPendingAnimations() { }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager, RecyclerView.SmoothScroller.IScrollVectorProvider
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;
        int _scrolledTo;
        public LinearLayoutManager(Context context) : this(context, Vertical, false) { }
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; ReverseLayout = reverseLayout; }
        /// <summary>
        /// The attribute set is ignored and orientation is fixed to Vertical, whereas the real
        /// constructor reads orientation and reverse layout from the attributes.
        /// </summary>
        public LinearLayoutManager(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) { Orientation = Vertical; }
        protected LinearLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int Orientation { get; set; }
        /// <summary>
        /// ReverseLayout is stored but has no effect on layout in this stub.
        /// </summary>
        public bool ReverseLayout { get; set; }
        public override bool CanScrollVertically() => Orientation == Vertical;
        public override bool CanScrollHorizontally() => Orientation == Horizontal;
        /// <summary>
        /// Only the position is recorded and no child moves; the real manager lays items out from
        /// this position on the next layout.
        /// </summary>
        public override void ScrollToPosition(int position) => _scrolledTo = Math.Max(0, position);
        public override void SmoothScrollToPosition(RecyclerView recyclerView, RecyclerView.State state, int position)
        {
            var s = new LinearSmoothScroller(recyclerView.Context) { TargetPosition = position };
            StartSmoothScroll(s);
        }
        public virtual PointF ComputeScrollVectorForPosition(int targetPosition)
        {
            var dir = targetPosition < _scrolledTo ? -1 : 1;
            return Orientation == Horizontal ? new PointF(dir, 0) : new PointF(0, dir);
        }
        /// <summary>
        /// The real method returns the first item actually on screen; here it is the last
        /// ScrollToPosition target, clamped to the item count.
        /// </summary>
        public int FindFirstVisibleItemPosition() => ItemCount == 0 ? RecyclerView.NoPosition : Math.Min(_scrolledTo, ItemCount - 1);
        /// <summary>
        /// The real method returns the last item on screen; this stub always reports the last
        /// adapter item.
        /// </summary>
        public int FindLastVisibleItemPosition() => ItemCount - 1;
        public override void OnLayoutChildren(RecyclerView.Recycler recycler, RecyclerView.State state) { }
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; }
        /// <summary>
        /// The span count is stored only; items are still stacked as a plain list rather than
        /// arranged in spans.
        /// </summary>
        public int SpanCount { get; set; }
    }

    public class StaggeredGridLayoutManager : RecyclerView.LayoutManager
    {
    }

    public class LinearSmoothScroller : RecyclerView.SmoothScroller
    {
        public const int SnapToStart = -1;
        public const int SnapToEnd = 1;
        public const int SnapToAny = 0;
        public LinearSmoothScroller(Context context) { }
        protected LinearSmoothScroller(IntPtr javaReference, JniHandleOwnership transfer) { }
        protected virtual int VerticalSnapPreference => SnapToAny;
        protected virtual float CalculateSpeedPerPixel(DisplayMetrics displayMetrics) => 25f / (160f * displayMetrics.Density);
        protected virtual int CalculateTimeForScrolling(int dx) => (int)Math.Ceiling(Math.Abs(dx) * CalculateSpeedPerPixel(DisplayMetrics.Current()));
        public virtual int CalculateDtToFit(int viewStart, int viewEnd, int boxStart, int boxEnd, int snapPreference)
        {
            switch (snapPreference)
            {
                case SnapToStart: return boxStart - viewStart;
                case SnapToEnd: return boxEnd - viewEnd;
                default:
                    var dtStart = boxStart - viewStart;
                    if (dtStart > 0) return dtStart;
                    var dtEnd = boxEnd - viewEnd;
                    return dtEnd < 0 ? dtEnd : 0;
            }
        }
        public virtual int CalculateDxToMakeVisible(View view, int snapPreference)
        {
            var lm = LayoutManager;
            if (lm == null || !lm.CanScrollHorizontally()) return 0;
            return CalculateDtToFit(view.Left, view.Right, lm.PaddingLeft, lm.Width - lm.PaddingRight, snapPreference);
        }
        public virtual int CalculateDyToMakeVisible(View view, int snapPreference)
        {
            var lm = LayoutManager;
            if (lm == null || !lm.CanScrollVertically()) return 0;
            return CalculateDtToFit(view.Top, view.Bottom, lm.PaddingTop, lm.Height - lm.PaddingBottom, snapPreference);
        }
    }

    public abstract class OrientationHelper : Java.Lang.Object
    {
        protected readonly RecyclerView.LayoutManager LayoutManagerValue;
        OrientationHelper(RecyclerView.LayoutManager lm) { LayoutManagerValue = lm; }
        public abstract int StartAfterPadding { get; }
        public abstract int EndAfterPadding { get; }
        public abstract int GetDecoratedStart(View view);
        public abstract int GetDecoratedEnd(View view);
        public static OrientationHelper CreateHorizontalHelper(RecyclerView.LayoutManager layoutManager) => new H(layoutManager);
        public static OrientationHelper CreateVerticalHelper(RecyclerView.LayoutManager layoutManager) => new V(layoutManager);
        sealed class H : OrientationHelper
        {
            public H(RecyclerView.LayoutManager lm) : base(lm) { }
            public override int StartAfterPadding => LayoutManagerValue.PaddingLeft;
            public override int EndAfterPadding => LayoutManagerValue.Width - LayoutManagerValue.PaddingRight;
            /// <summary>
            /// The real helper subtracts item decorations and margins from the edge; this stub
            /// returns the raw view edge.
            /// </summary>
            public override int GetDecoratedStart(View view) => view.Left;
            public override int GetDecoratedEnd(View view) => view.Right;
        }
        sealed class V : OrientationHelper
        {
            public V(RecyclerView.LayoutManager lm) : base(lm) { }
            public override int StartAfterPadding => LayoutManagerValue.PaddingTop;
            public override int EndAfterPadding => LayoutManagerValue.Height - LayoutManagerValue.PaddingBottom;
            public override int GetDecoratedStart(View view) => view.Top;
            public override int GetDecoratedEnd(View view) => view.Bottom;
        }
    }

}

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;
        readonly List<Android.Database.DataSetObserver> _observers = new List<Android.Database.DataSetObserver>();
        protected PagerAdapter() { }
        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract int Count { get; }
        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => InstantiateItem((View)container, position);
        public virtual Java.Lang.Object InstantiateItem(View container, int position) => throw new Java.Lang.UnsupportedOperationException("Required method instantiateItem was not overridden");
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => DestroyItem((View)container, position, @object);
        public virtual void DestroyItem(View container, int position, Java.Lang.Object @object) => throw new Java.Lang.UnsupportedOperationException("Required method destroyItem was not overridden");
        public virtual void StartUpdate(ViewGroup container) { }
        public virtual void FinishUpdate(ViewGroup container) { }
        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public string GetPageTitle(int position) => GetPageTitleFormatted(position)?.ToString();
        public virtual IParcelable SaveState() => null;
        public virtual void NotifyDataSetChanged() { foreach (var o in _observers.ToList()) o.OnChanged(); }
        /// <summary>
        /// The real PagerAdapter throws IllegalStateException on a duplicate registration; this
        /// stub adds the observer again, so it would be notified twice.
        /// </summary>
        public virtual void RegisterDataSetObserver(Android.Database.DataSetObserver observer) => _observers.Add(observer);
        public virtual void UnregisterDataSetObserver(Android.Database.DataSetObserver observer) => _observers.Remove(observer);
    }

    public class ViewPager : ViewGroup
    {
        PagerAdapter _adapter;
        int _current;
        readonly Dictionary<int, Java.Lang.Object> _items = new Dictionary<int, Java.Lang.Object>();
        readonly List<IOnPageChangeListener> _listeners = new List<IOnPageChangeListener>();
        readonly Observer _observer;
        int _offscreen = 1;

        public ViewPager(Context context) : base(context) { _observer = new Observer(this); }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { _observer = new Observer(this); }
        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { _observer = new Observer(this); }

        public event EventHandler<PageSelectedEventArgs> PageSelected;
        public event EventHandler<PageScrolledEventArgs> PageScrolled;
        /// <summary>
        /// This event is never raised in the stub; the real ViewPager reports idle, dragging and
        /// settling states.
        /// </summary>
        public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;
        public event EventHandler<AdapterChangeEventArgs> AdapterChange;

        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null)
                {
                    _adapter.UnregisterDataSetObserver(_observer);
                    _adapter.StartUpdate(this);
                    foreach (var kv in _items.ToList()) _adapter.DestroyItem(this, kv.Key, kv.Value);
                    _adapter.FinishUpdate(this);
                    _items.Clear();
                    RemoveAllViews();
                }
                var old = _adapter;
                _adapter = value;
                _current = 0;
                if (_adapter != null) { _adapter.RegisterDataSetObserver(_observer); Populate(); }
                AdapterChange?.Invoke(this, new AdapterChangeEventArgs(this, old, value));
            }
        }

        public int CurrentItem { get => _current; set => SetCurrentItem(value, true); }
        public int OffscreenPageLimit { get => _offscreen; set { _offscreen = Math.Max(1, value); Populate(); } }

        /// <summary>
        /// smoothScroll is ignored here, and only one PageScrolled with zero offset is raised; the
        /// real ViewPager animates and reports many offsets along the way.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (_adapter == null || _adapter.Count <= 0) return;
            item = Math.Max(0, Math.Min(item, _adapter.Count - 1));
            var changed = item != _current;
            _current = item;
            Populate();
            if (changed || _items.Count > 0)
            {
                foreach (var l in _listeners.ToList()) l.OnPageScrolled(item, 0f, 0);
                PageScrolled?.Invoke(this, new PageScrolledEventArgs(item, 0f, 0));
            }
            if (changed)
            {
                foreach (var l in _listeners.ToList()) l.OnPageSelected(item);
                PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            }
        }

        /// <summary>Instantiates the pages within OffscreenPageLimit of the current one and destroys the others.</summary>
        void Populate()
        {
            if (_adapter == null) return;
            if (Id == NoId) Id = GenerateViewId();
            int count = _adapter.Count;
            _adapter.StartUpdate(this);
            int from = Math.Max(0, _current - _offscreen), to = Math.Min(count - 1, _current + _offscreen);
            foreach (var kv in _items.Where(kv => kv.Key < from || kv.Key > to || kv.Key >= count).ToList())
            {
                _adapter.DestroyItem(this, kv.Key, kv.Value);
                _items.Remove(kv.Key);
            }
            for (int i = from; i <= to; i++)
                if (!_items.ContainsKey(i)) _items[i] = _adapter.InstantiateItem(this, i);
            if (_items.TryGetValue(_current, out var primary)) _adapter.SetPrimaryItem(this, _current, primary);
            _adapter.FinishUpdate(this);
            // The real ViewPager places pages side by side and scrolls between them; here every
            // page overlaps and all but the current one are made Invisible.
            for (int i = 0; i < ChildCount; i++) ShowIfCurrent(GetChildAt(i));
        }

        /// <summary>Only the current page is shown, also one whose view is added after Populate (a fragment page).</summary>
        public override void OnViewAdded(View child) { base.OnViewAdded(child); if (_adapter != null) ShowIfCurrent(child); }

        void ShowIfCurrent(View child)
        {
            bool isCurrent = _items.TryGetValue(_current, out var cur) && _adapter.IsViewFromObject(child, cur);
            child.Visibility = isCurrent ? ViewStates.Visible : ViewStates.Invisible;
        }

        internal void DataSetChanged()
        {
            if (_adapter == null) return;
            _adapter.StartUpdate(this);
            foreach (var kv in _items.ToList())
            {
                var pos = _adapter.GetItemPosition(kv.Value);
                // The real pager also moves a page to the new index that GetItemPosition returns;
                // this stub only destroys pages marked PositionNone and leaves the others at their
                // old index.
                if (pos == PagerAdapter.PositionNone || kv.Key >= _adapter.Count) { _adapter.DestroyItem(this, kv.Key, kv.Value); _items.Remove(kv.Key); }
            }
            _adapter.FinishUpdate(this);
            if (_current >= _adapter.Count) _current = Math.Max(0, _adapter.Count - 1);
            Populate();
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            // Each child is laid out at the same padded origin; the real ViewPager offsets each
            // page by its position times the page width.
            foreach (var i in Enumerable.Range(0, ChildCount)) { var c = GetChildAt(i); c.Layout(PaddingLeft, PaddingTop, PaddingLeft + c.MeasuredWidth, PaddingTop + c.MeasuredHeight); }
        }

        sealed class Observer : Android.Database.DataSetObserver
        {
            readonly ViewPager _pager;
            public Observer(ViewPager pager) { _pager = pager; }
            public override void OnChanged() => _pager.DataSetChanged();
            public override void OnInvalidated() => _pager.DataSetChanged();
        }

        public interface IOnPageChangeListener
        {
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }

        public class PageSelectedEventArgs : EventArgs { public PageSelectedEventArgs(int position) { Position = position; } public int Position { get; } }
        public class PageScrolledEventArgs : EventArgs
        {
            public PageScrolledEventArgs(int position, float positionOffset, int positionOffsetPixels) { Position = position; PositionOffset = positionOffset; PositionOffsetPixels = positionOffsetPixels; }
            public int Position { get; } public float PositionOffset { get; } public int PositionOffsetPixels { get; }
        }
        public class PageScrollStateChangedEventArgs : EventArgs { public int State { get; } }
        public class AdapterChangeEventArgs : EventArgs
        {
            public AdapterChangeEventArgs(ViewPager viewPager, PagerAdapter oldAdapter, PagerAdapter newAdapter) { ViewPager = viewPager; OldAdapter = oldAdapter; NewAdapter = newAdapter; }
            public ViewPager ViewPager { get; } public PagerAdapter OldAdapter { get; } public PagerAdapter NewAdapter { get; }
        }
    }
}

namespace Java.Lang
{
    public class UnsupportedOperationException : RuntimeException { public UnsupportedOperationException() { } public UnsupportedOperationException(string message) : base(message) { } }
}
