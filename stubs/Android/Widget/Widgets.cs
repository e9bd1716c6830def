// Stands in for the rest of Mono.Android's Android.Widget: layouts (Linear/Frame/Relative/Table/Scroll) with their
// LayoutParams read from layout XML, ImageView/ImageButton (image, tint, scale type kept), ProgressBar/SeekBar/
// RatingBar (values + change events), adapter views (Spinner/ListView with an adapter), pickers, Toast (logged).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Database;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }
    public enum ToastLength { Short = 0, Long = 1 }
    public enum ScrollState { Idle = 0, TouchScroll = 1, Fling = 2 }
    public enum SpinnerMode { Dialog = 0, Dropdown = 1 }

    public enum LayoutRules
    {
        LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignBaseline = 4, AlignLeft = 5, AlignTop = 6, AlignRight = 7, AlignBottom = 8,
        AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14,
        CenterVertical = 15, StartOf = 16, EndOf = 17, AlignStart = 18, AlignEnd = 19, AlignParentStart = 20, AlignParentEnd = 21, True = -1,
    }

    public class Toast : Java.Lang.Object
    {
        public Toast(Context context) { Context = context; }
        public Context Context { get; }
        public string Text { get; private set; }
        public ToastLength Duration { get; set; }
        public View View { get; set; }
        public static Toast LastShown { get; private set; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context) { Text = text, Duration = duration };
        /// <summary>
        /// Only records this toast in LastShown and writes its text, or else its view's string, to
        /// the log; unlike Android, which puts the toast on screen, nothing is displayed.
        /// </summary>
        public void Show() { LastShown = this; Log.Info("Toast", Text ?? View?.ToString()); }
        public void Cancel() { if (LastShown == this) LastShown = null; }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom) => LayoutChildrenPlain();
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => p is MarginLayoutParams m ? new LayoutParams(m) : new LayoutParams(p);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(MarginLayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { Gravity = ParseGravity(Attr(attrs, "layout_gravity")); }
            public GravityFlags Gravity { get; set; } = (GravityFlags)(-1);
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            if (attrs == null) return;
            var o = ViewGroup.LayoutParams.Attr(attrs, "orientation");
            if (o == "vertical") Orientation = Orientation.Vertical;
            var g = ViewGroup.LayoutParams.Attr(attrs, "gravity");
            if (g != null) Gravity = ViewGroup.LayoutParams.ParseGravity(g);
            if (float.TryParse(ViewGroup.LayoutParams.Attr(attrs, "weightSum"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var ws)) WeightSum = ws;
        }
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Orientation Orientation { get; set; } = Orientation.Horizontal;
        public GravityFlags Gravity { get; private set; } = GravityFlags.Start | GravityFlags.Top;
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        public float WeightSum { get; set; } = -1f;
        public Drawable DividerDrawable { get; private set; }
        public void SetDividerDrawable(Drawable divider) => DividerDrawable = divider;
        internal override bool StacksChildren => true;
        internal override bool StacksHorizontally => Orientation == Orientation.Horizontal;
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutChildrenPlain();
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() =>
            Orientation == Orientation.Horizontal ? new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) : new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => p is MarginLayoutParams m ? new LayoutParams(m) : new LayoutParams(p);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public LayoutParams(ViewGroup.LayoutParams p) : base(p) { }
            public LayoutParams(MarginLayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                Gravity = ParseGravity(Attr(attrs, "layout_gravity"));
                if (float.TryParse(Attr(attrs, "layout_weight"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var w)) Weight = w;
            }
            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; } = (GravityFlags)(-1);
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public GravityFlags Gravity { get; private set; }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutChildrenPlain();
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => p is MarginLayoutParams m ? new LayoutParams(m) : new LayoutParams(p);

        public new class LayoutParams : MarginLayoutParams
        {
            readonly Dictionary<LayoutRules, int> _rules = new Dictionary<LayoutRules, int>();
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(MarginLayoutParams source) : base(source) { }
            /// <summary>
            /// Reads only what the base parameters read from XML, so rule attributes such as
            /// layout_below or layout_alignParentTop add no rules here, unlike Android, whose
            /// RelativeLayout.LayoutParams turns them into rules.
            /// </summary>
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
            public void AddRule(LayoutRules verb) => _rules[verb] = (int)LayoutRules.True;
            public void AddRule(LayoutRules verb, int subject) => _rules[verb] = subject;
        }
    }

    public class TableRow : LinearLayout
    {
        public TableRow(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public new class LayoutParams : LinearLayout.LayoutParams
        {
            public LayoutParams() : base(MatchParent, WrapContent) { }
            public LayoutParams(int w, int h, float initWeight) : base(w, h, initWeight) { }
        }
    }

    public class AbsoluteLayout : ViewGroup
    {
        public AbsoluteLayout(Context context) : base(context) { }
        public AbsoluteLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsoluteLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutChildrenPlain();
    }

    public class Space : View
    {
        public Space(Context context) : base(context) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool FullScroll(FocusSearchDirection direction) { ScrollTo(0, direction == FocusSearchDirection.Down ? Math.Max(0, (GetChildAt(0)?.Height ?? 0) - Height) : 0); return true; }
        /// <summary>
        /// Jumps straight to the position, unlike Android, which animates the scroll.
        /// </summary>
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
        public override void ScrollTo(int x, int y) { int ox = ScrollX, oy = ScrollY; base.ScrollTo(x, y); if (ox != x || oy != y) OnScrollChanged(x, y, ox, oy); }
        public override bool CanScrollVertically(int direction) => direction < 0 ? ScrollY > 0 : (GetChildAt(0)?.Height ?? 0) > Height + ScrollY;
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public HorizontalScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected HorizontalScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        internal override bool StacksHorizontally => true;
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            if (attrs is XmlAttributeSet x)
            {
                var src = x.Android("src") ?? x.Find("srcCompat");
                if (src != null) { var id = AndroidHost.Resources.GetReferenceId(src); if (id != 0) SetImageResource(id); }
                var st = x.Android("scaleType");
                if (st != null) _scaleType = ScaleType.FromName(st);
            }
        }
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        ScaleType _scaleType = ScaleType.FitCenter;
        public Drawable Drawable { get; private set; }
        /// <summary>The resource id last set with SetImageResource (0 when the image came from elsewhere).</summary>
        public int ImageResourceId { get; private set; }
        public virtual void SetImageDrawable(Drawable drawable) { Drawable = drawable; ImageResourceId = 0; RequestLayout(); }
        public virtual void SetImageBitmap(Bitmap bm) { Drawable = bm == null ? null : new BitmapDrawable(Resources, bm); ImageResourceId = 0; }
        public virtual void SetImageResource(int resId) { Drawable = resId == 0 ? null : SafeDrawable(resId); ImageResourceId = resId; }
        /// <summary>
        /// A drawable id that cannot be found gives a placeholder drawable here, unlike Android's
        /// ImageView, which logs a warning and is left with no image.
        /// </summary>
        Drawable SafeDrawable(int id) { try { return Resources.GetDrawable(id); } catch (Android.Content.Res.Resources.NotFoundException) { return new PlaceholderDrawable(id, null); } }
        public void SetScaleType(ScaleType scaleType) => _scaleType = scaleType;
        public Matrix ImageMatrix { get; set; } = new Matrix();
        public int ImageAlpha { get; set; } = 255;
        public ColorFilter ColorFilter { get; private set; }
        public void SetColorFilter(ColorFilter cf) => ColorFilter = cf;
        public void SetColorFilter(Color color) => ColorFilter = new PorterDuffColorFilter(color, PorterDuff.Mode.SrcAtop);
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);
        public void ClearColorFilter() => ColorFilter = null;
        internal override int ContentWidth() => Math.Max(0, Drawable?.IntrinsicWidth ?? 0);
        internal override int ContentHeight() => Math.Max(0, Drawable?.IntrinsicHeight ?? 0);

        public sealed class ScaleType : Java.Lang.Enum
        {
            ScaleType(string n) { Name = n; }
            public override string Name { get; }
            public static ScaleType Center { get; } = new ScaleType("CENTER");
            public static ScaleType CenterCrop { get; } = new ScaleType("CENTER_CROP");
            public static ScaleType CenterInside { get; } = new ScaleType("CENTER_INSIDE");
            public static ScaleType FitCenter { get; } = new ScaleType("FIT_CENTER");
            public static ScaleType FitEnd { get; } = new ScaleType("FIT_END");
            public static ScaleType FitStart { get; } = new ScaleType("FIT_START");
            public static ScaleType FitXy { get; } = new ScaleType("FIT_XY");
            public static ScaleType Matrix { get; } = new ScaleType("MATRIX");
            internal static ScaleType FromName(string n) => n switch
            {
                "center" => Center, "centerCrop" => CenterCrop, "centerInside" => CenterInside, "fitEnd" => FitEnd, "fitStart" => FitStart, "fitXY" => FitXy, "matrix" => Matrix, _ => FitCenter,
            };
            public override string ToString() => Name;
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { Clickable = true; Focusable = true; }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; Focusable = true; }
        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Clickable = true; Focusable = true; }
        protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Clickable = true; }
    }

    public class ProgressBar : View
    {
        int _progress, _secondary, _max = 100, _min;
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            if (int.TryParse(ViewGroup.LayoutParams.Attr(attrs, "max"), out var m)) _max = m;
            if (int.TryParse(ViewGroup.LayoutParams.Attr(attrs, "progress"), out var p)) _progress = p;
            if (ViewGroup.LayoutParams.Attr(attrs, "indeterminate") == "true") Indeterminate = true;
        }
        protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual int Progress { get => _progress; set => SetProgress(value, false); }
        /// <summary>
        /// Always calls OnProgressRefresh, so a SeekBar raises ProgressChanged even when the
        /// clamped value equals the old one; Android's ProgressBar returns early when the progress
        /// is unchanged.
        /// </summary>
        internal virtual void SetProgress(int value, bool fromUser) { _progress = Math.Max(_min, Math.Min(_max, value)); OnProgressRefresh(fromUser); }
        internal virtual void OnProgressRefresh(bool fromUser) { }
        /// <summary>
        /// Stores the value as given, unlike Android, which clamps secondary progress to the bar's
        /// min and max.
        /// </summary>
        public virtual int SecondaryProgress { get => _secondary; set => _secondary = value; }
        public virtual int Max { get => _max; set { _max = value; if (_progress > _max) _progress = _max; } }
        public bool Indeterminate { get; set; }
        public Drawable IndeterminateDrawable { get; set; } = new ColorDrawable(Color.Transparent);
    }

    public abstract class AbsSeekBar : ProgressBar
    {
        protected AbsSeekBar(Context context) : base(context) { }
        protected AbsSeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsSeekBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AbsSeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class SeekBar : AbsSeekBar
    {
        public SeekBar(Context context) : base(context) { }
        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public SeekBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected SeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        internal override void OnProgressRefresh(bool fromUser)
        {
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, Progress, fromUser));
        }

        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser) { SeekBar = seekBar; Progress = progress; FromUser = fromUser; }
            public SeekBar SeekBar { get; } public int Progress { get; } public bool FromUser { get; }
        }
    }

    public class RatingBar : AbsSeekBar
    {
        float _rating;
        public RatingBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public float Rating
        {
            get => _rating;
            set { _rating = value; RatingBarChange?.Invoke(this, new RatingBarChangeEventArgs(this, value, false)); }
        }
        public event EventHandler<RatingBarChangeEventArgs> RatingBarChange;
        public class RatingBarChangeEventArgs : EventArgs
        {
            public RatingBarChangeEventArgs(RatingBar ratingBar, float rating, bool fromUser) { RatingBar = ratingBar; Rating = rating; FromUser = fromUser; }
            public RatingBar RatingBar { get; } public float Rating { get; } public bool FromUser { get; }
        }
    }

    public class RadioGroup : LinearLayout
    {
        bool _updating;
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { if (ViewGroup.LayoutParams.Attr(attrs, "orientation") == null) Orientation = Orientation.Vertical; }
        public int CheckedRadioButtonId { get; private set; } = -1;
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public void Check(int id)
        {
            if (id != -1 && id == CheckedRadioButtonId) return;
            _updating = true;
            try
            {
                for (int i = 0; i < ChildCount; i++) if (GetChildAt(i) is RadioButton rb) rb.Checked = rb.Id == id && id != -1;
            }
            finally { _updating = false; }
            SetChecked(id);
        }
        internal void ChildChecked(RadioButton rb)
        {
            if (_updating) return;
            _updating = true;
            try { for (int i = 0; i < ChildCount; i++) if (GetChildAt(i) is RadioButton other && other != rb) other.Checked = false; }
            finally { _updating = false; }
            if (rb.Id == NoId) rb.Id = GenerateViewId();
            SetChecked(rb.Id);
        }
        void SetChecked(int id)
        {
            CheckedRadioButtonId = id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(this, id));
        }
        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(RadioGroup group, int checkedId) { Group = group; CheckedId = checkedId; }
            public RadioGroup Group { get; } public int CheckedId { get; }
        }
    }

    // ---- adapters and adapter views ----

    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter { }
    public interface ISpinnerAdapter : IAdapter { View GetDropDownView(int position, View convertView, ViewGroup parent); }
    public interface IFilterable { Filter Filter { get; } }

    public abstract class Filter : Java.Lang.Object
    {
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        readonly List<DataSetObserver> _observers = new List<DataSetObserver>();
        protected BaseAdapter() { }
        protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual void RegisterDataSetObserver(DataSetObserver observer) => _observers.Add(observer);
        public virtual void UnregisterDataSetObserver(DataSetObserver observer) => _observers.Remove(observer);
        public virtual void NotifyDataSetChanged() { foreach (var o in _observers.ToList()) o.OnChanged(); }
    }

    public class ArrayAdapter : BaseAdapter, IFilterable
    {
        protected readonly List<object> Items;
        readonly int _resource;
        protected ArrayAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Items = new List<object>(); Context = AndroidHost.CurrentActivity; }
        public ArrayAdapter(Context context, int resource) { Context = context; _resource = resource; Items = new List<object>(); }
        public ArrayAdapter(Context context, int resource, System.Collections.IList objects) { Context = context; _resource = resource; Items = objects.Cast<object>().ToList(); }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, System.Collections.IList objects) : this(context, resource, objects) { TextViewResourceId = textViewResourceId; }
        public int TextViewResourceId { get; }
        public Context Context { get; }
        public override int Count => Items.Count;
        public override Java.Lang.Object GetItem(int position) => Items[position] as Java.Lang.Object ?? new Java.Lang.JavaObjectWrapper(Items[position]);
        public override View GetView(int position, View convertView, ViewGroup parent) => CreateView(position, convertView, parent, _resource);
        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => CreateView(position, convertView, parent, _resource);
        // the item's row from the given layout (its text view shows the item), a plain text view where the layout can't be had
        View CreateView(int position, View convertView, ViewGroup parent, int resource)
        {
            var view = convertView;
            if (view == null && resource != 0)
            {
                try { view = LayoutInflater.From(Context).Inflate(resource, parent, false); }
                catch (Exception e) { Android.Util.Log.Warn("ArrayAdapter", e.Message); }
            }
            var text = (TextViewResourceId != 0 ? view?.FindViewById<TextView>(TextViewResourceId) : view as TextView) ?? view as TextView;
            if (view == null) view = text = new TextView(Context);
            if (text != null) text.Text = Items[position]?.ToString();
            return view;
        }
        /// <summary>
        /// Fixed at null in this stub, unlike Android's ArrayAdapter, which returns a filter over
        /// its items.
        /// </summary>
        public virtual Filter Filter => null;
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        protected ArrayAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// The items are copied with ToList, so later changes to the caller's list are not seen,
        /// unlike Android's ArrayAdapter, which works on the list it is given.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, (System.Collections.IList)objects.ToList()) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, textViewResourceId, (System.Collections.IList)objects.ToList()) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects) : base(context, resource, textViewResourceId, (System.Collections.IList)objects.ToList()) { }
        public void Insert(T obj, int index) { Items.Insert(index, obj); NotifyDataSetChanged(); }
        public void Remove(T obj) { Items.Remove(obj); NotifyDataSetChanged(); }
        public new T GetItem(int position) => (T)Items[position];
    }

    public abstract class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;
        public View EmptyView { get; set; }
        public virtual int SelectedItemPosition { get; protected set; } = InvalidPosition;
        public virtual Java.Lang.Object SelectedItem => SelectedItemPosition >= 0 && RawAdapter != null && SelectedItemPosition < RawAdapter.Count ? RawAdapter.GetItem(SelectedItemPosition) : null;
        public int Count => RawAdapter?.Count ?? 0;
        /// <summary>
        /// Fixed at 0 in this stub, unlike Android, where it follows the list's scroll position.
        /// </summary>
        public int FirstVisiblePosition => 0;
        internal abstract IAdapter RawAdapter { get; }

        internal void FireSelected(int position)
        {
            SelectedItemPosition = position;
            var view = position >= 0 && position < ChildCount ? GetChildAt(position) : null;
            if (position < 0) { NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this)); return; }
            // Passes the position as the id, unlike Android, which takes the id from the adapter's
            // GetItemId.
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, position));
        }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutChildrenPlain();

        public class ItemClickEventArgs : EventArgs
        {
            public AdapterView Parent { get; } public View View { get; } public int Position { get; }
        }
        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; }
        }
        public class NothingSelectedEventArgs : EventArgs { public NothingSelectedEventArgs(AdapterView parent) { Parent = parent; } public AdapterView Parent { get; } }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        DataSetObserver _observer;
        T _adapter;
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual T Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null && _observer != null) _adapter.UnregisterDataSetObserver(_observer);
                _adapter = value;
                if (_adapter != null) _adapter.RegisterDataSetObserver(_observer ??= new Observer(this));
                Populate();
            }
        }
        internal override IAdapter RawAdapter => _adapter;

        /// <summary>Builds one child per adapter item (no recycling; nothing is drawn).</summary>
        internal virtual void Populate()
        {
            RemoveAllViews();
            if (_adapter == null) { if (EmptyView != null) EmptyView.Visibility = ViewStates.Visible; return; }
            for (int i = 0; i < _adapter.Count; i++)
            {
                var v = _adapter.GetView(i, null, this);
                if (v == null) continue;
                if (v.Parent is ViewGroup p) p.RemoveView(v);
                int pos = i;
                AddView(v);
            }
            if (EmptyView != null) EmptyView.Visibility = _adapter.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        sealed class Observer : DataSetObserver
        {
            readonly AdapterView<T> _owner;
            public Observer(AdapterView<T> owner) { _owner = owner; }
            public override void OnChanged() => _owner.Populate();
            public override void OnInvalidated() => _owner.Populate();
        }
    }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public event EventHandler<ScrollEventArgs> Scroll;
        public class ScrollEventArgs : EventArgs { }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Drawable Divider { get; set; }
        internal override bool StacksChildren => true;
    }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        protected AbsSpinner(Context context) : base(context) { }
        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsSpinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AbsSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public void SetSelection(int position)
        {
            if (position == SelectedItemPosition) return;
            // as on a device, the listener hears of the new selection on the next layout pass, not during the call
            SelectedItemPosition = position;
            AndroidHost.Post(() => { if (SelectedItemPosition == position) FireSelected(position); });
        }
        internal override void Populate()
        {
            base.Populate();
            if (Count > 0 && SelectedItemPosition < 0) AndroidHost.Post(() => { if (SelectedItemPosition < 0 && Count > 0) FireSelected(0); });
        }
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr, SpinnerMode mode) : base(context, attrs, defStyleAttr) { Mode = mode; }
        protected Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public SpinnerMode Mode { get; }
        public bool IsPopupShowing { get; private set; }
        public override bool PerformClick() { IsPopupShowing = true; return base.PerformClick(); }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { var n = DateTime.Today; Year = n.Year; Month = n.Month - 1; DayOfMonth = n.Day; }
        public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs) { var n = DateTime.Today; Year = n.Year; Month = n.Month - 1; DayOfMonth = n.Day; }
        public int Year { get; private set; }
        public int Month { get; private set; }
        public int DayOfMonth { get; private set; }
        public event EventHandler<DateChangedEventArgs> DateChanged;
        /// <summary>
        /// Raises DateChanged on every call, even when the date is unchanged, and does not check
        /// that the date is valid; Android's DatePicker does nothing when the date is unchanged.
        /// </summary>
        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            Year = year; Month = month; DayOfMonth = dayOfMonth;
            DateChanged?.Invoke(this, new DateChangedEventArgs(year, month, dayOfMonth));
        }
        public DateTime DateTime => new DateTime(Year, Month + 1, DayOfMonth);
        public class DateChangedEventArgs : EventArgs
        {
            public DateChangedEventArgs(int year, int monthOfYear, int dayOfMonth) { Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
            public int Year { get; } public int MonthOfYear { get; } public int DayOfMonth { get; }
        }
    }

    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context) { }
        public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Both start at 0 and are not set from the current time, unlike Android's TimePicker,
        /// which starts at the current time; each setter also raises TimeChanged even when the
        /// value is unchanged.
        /// </summary>
        int _hour, _minute;
        public int Hour { get => _hour; set { _hour = value; TimeChanged?.Invoke(this, new TimeChangedEventArgs(_hour, _minute)); } }
        public int Minute { get => _minute; set { _minute = value; TimeChanged?.Invoke(this, new TimeChangedEventArgs(_hour, _minute)); } }
        public event EventHandler<TimeChangedEventArgs> TimeChanged;
        public class TimeChangedEventArgs : EventArgs
        {
            public TimeChangedEventArgs(int hourOfDay, int minute) { HourOfDay = hourOfDay; Minute = minute; }
            public int HourOfDay { get; } public int Minute { get; }
        }
    }

    public class NumberPicker : LinearLayout
    {
        int _value;
        public NumberPicker(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Neither clamped to a minimum and maximum nor kept quiet: ValueChanged is raised on any
        /// change, unlike Android's NumberPicker, whose setValue clamps the value and does not
        /// notify the listener.
        /// </summary>
        public int Value { get => _value; set { var old = _value; _value = value; if (old != value) ValueChanged?.Invoke(this, new ValueChangeEventArgs(this, old, value)); } }
        public event EventHandler<ValueChangeEventArgs> ValueChanged;
        public class ValueChangeEventArgs : EventArgs
        {
            public ValueChangeEventArgs(NumberPicker picker, int oldVal, int newVal) { Picker = picker; OldVal = oldVal; NewVal = newVal; }
            public NumberPicker Picker { get; } public int OldVal { get; } public int NewVal { get; }
        }
    }

    public class ListPopupWindow : Java.Lang.Object
    {
        public ListPopupWindow(Context context) { }
        public ListPopupWindow(Context context, IAttributeSet attrs) { }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Modal { get; set; }
    }

    public class VideoView : SurfaceView
    {
        public VideoView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
        protected DataSetObserver() { }
        protected DataSetObserver(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual void OnChanged() { }
        public virtual void OnInvalidated() { }
    }
}
