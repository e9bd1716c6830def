// Stands in for Mono.Android's Android.Views.View: a view keeps its state (id, tag, visibility, enabled, padding,
// layout params, background, alpha ...), its parent, raises its events (click, long click, touch, focus, layout,
// attach) and takes part in a plain measure/layout pass (no drawing).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum LayerType { None = 0, Software = 1, Hardware = 2 }
    public enum OverScrollMode { Always = 0, IfContentScrolls = 1, Never = 2 }
    public enum FocusSearchDirection { Backward = 1, Forward = 2, Left = 17, Up = 33, Right = 66, Down = 130 }
    public enum ImportantForAccessibility { Auto = 0, Yes = 1, No = 2, NoHideDescendants = 4 }
    public enum LayoutDirection { Ltr = 0, Rtl = 1, Inherit = 2, Locale = 3 }
    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }
    public enum ScrollbarStyles { InsideOverlay = 0 }
    public enum DescendantFocusability { BeforeDescendants = 131072, AfterDescendants = 262144, BlockDescendants = 393216 }

    [Flags]
    public enum SystemUiFlags
    {
        Visible = 0, LowProfile = 1, HideNavigation = 2, Fullscreen = 4, LightNavigationBar = 16, LayoutStable = 256,
        LayoutHideNavigation = 512, LayoutFullscreen = 1024, Immersive = 2048, ImmersiveSticky = 4096, LightStatusBar = 8192,
    }

    [Flags] public enum StatusBarVisibility { Visible = 0, Hidden = 1 }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterVertical = 16, CenterHorizontal = 1, Center = 17,
        FillVertical = 112, FillHorizontal = 7, Fill = 119, Start = 8388611, End = 8388613, ClipVertical = 128, ClipHorizontal = 8,
        RelativeLayoutDirection = 8388608, HorizontalGravityMask = 7, VerticalGravityMask = 112, AxisPullAfter = 4, AxisPullBefore = 2, AxisSpecified = 1,
    }

    public enum MeasureSpecMode { Unspecified = 0, AtMost = int.MinValue, Exactly = 1073741824 }

    public interface IViewParent
    {
        IViewParent Parent { get; }
        void RequestLayout();
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
        void BringChildToFront(View child);
        bool RequestChildRectangleOnScreen(View child, Rect rectangle, bool immediate);
    }

    public interface IViewManager
    {
        void AddView(View view, ViewGroup.LayoutParams @params);
        void RemoveView(View view);
        void UpdateViewLayout(View view, ViewGroup.LayoutParams @params);
    }

    public interface IBinder { }
    sealed class Binder : Java.Lang.Object, IBinder { }

    public class View : Java.Lang.Object, Android.Graphics.Drawables.Drawable.ICallback, KeyEvent.ICallback, Android.Views.Accessibility.IAccessibilityEventSource
    {
        public const int NoId = -1;
        static int _nextGeneratedId = 1;

        Context _context;
        Dictionary<int, Java.Lang.Object> _keyedTags;
        ViewStates _visibility = ViewStates.Visible;
        bool _enabled = true;
        Drawable _background;
        ViewTreeObserver _observer;
        internal IViewParent _parent;
        internal bool _attached;
        bool _focused;
        int _left, _top, _right, _bottom, _measuredWidth, _measuredHeight;
        bool _layoutRequested = true;
        IOnClickListener _clickListener;
        IOnLongClickListener _longClickListener;
        IOnTouchListener _touchListener;
        IOnFocusChangeListener _focusListener;
        IOnKeyListener _keyListener;
        readonly List<IOnLayoutChangeListener> _layoutListeners = new List<IOnLayoutChangeListener>();
        readonly List<IOnAttachStateChangeListener> _attachListeners = new List<IOnAttachStateChangeListener>();

        public View(Context context) { _context = context; }
        public View(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) { _context = context; Attributes = attrs; if (attrs != null) ApplyViewAttributes(attrs); }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { _context = AndroidHost.CurrentActivity ?? (Context)AndroidHost.Application; }

        /// <summary>The layout attributes this view was inflated with (null when created in code).</summary>
        public IAttributeSet Attributes { get; }

        // ---- attributes from layout xml ----
        void ApplyViewAttributes(IAttributeSet attrs)
        {
            var a = attrs as XmlAttributeSet;
            string A(string name) => a != null ? AndroidHost.Resources.Resolve(a.Android(name)) : AndroidHost.Resources.Resolve(attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, name));
            string Raw(string name) => a != null ? a.Android(name) : attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, name);
            var id = Raw("id");
            if (id != null) Id = AndroidHost.Resources.GetReferenceId(id);
            switch (A("visibility")) { case "gone": _visibility = ViewStates.Gone; break; case "invisible": _visibility = ViewStates.Invisible; break; }
            if (A("enabled") == "false") _enabled = false;
            if (A("clickable") is string c) Clickable = c == "true";
            if (A("focusable") is string f) Focusable = f == "true";
            if (A("focusableInTouchMode") is string ft) FocusableInTouchMode = ft == "true";
            if (A("tag") is string tag) Tag = tag;
            if (A("contentDescription") is string cd) ContentDescription = cd;
            if (A("alpha") is string al && float.TryParse(al, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var alf)) Alpha = alf;
            if (ResourceTable.TryParseDimension(A("elevation"), out var el)) Elevation = el;
            if (ResourceTable.TryParseDimension(A("minHeight"), out var mh)) MinimumHeight = (int)mh;
            if (ResourceTable.TryParseDimension(A("minWidth"), out var mw)) MinimumWidth = (int)mw;
            int p = ResourceTable.TryParseDimension(A("padding"), out var pv) ? (int)pv : -1;
            int D(string n, int d) => ResourceTable.TryParseDimension(A(n), out var v) ? (int)v : d;
            var ph = D("paddingHorizontal", p); var pvv = D("paddingVertical", p);
            PaddingLeft = Math.Max(0, D("paddingLeft", D("paddingStart", ph)));
            PaddingRight = Math.Max(0, D("paddingRight", D("paddingEnd", ph)));
            PaddingTop = Math.Max(0, D("paddingTop", pvv));
            PaddingBottom = Math.Max(0, D("paddingBottom", pvv));
            var bg = Raw("background");
            if (bg != null)
            {
                var v = AndroidHost.Resources.Resolve(bg);
                if (ResourceTable.TryParseColor(v, out var argb)) _background = new ColorDrawable(new Color(argb));
                else { var rid = AndroidHost.Resources.GetReferenceId(bg); if (rid != 0) _background = new PlaceholderDrawable(rid, AndroidHost.Resources.GetEntryName(rid)); }
            }
        }

        // ---- identity and state ----
        public Context Context => _context;
        public Resources Resources => _context?.Resources ?? Resources.System;
        public virtual int Id { get; set; } = NoId;
        public static int GenerateViewId() => 0x00F00000 + System.Threading.Interlocked.Increment(ref _nextGeneratedId);
        public Java.Lang.Object Tag { get; set; }
        public Java.Lang.Object GetTag(int key) => _keyedTags != null && _keyedTags.TryGetValue(key, out var v) ? v : null;
        public void SetTag(int key, Java.Lang.Object tag) { (_keyedTags ??= new Dictionary<int, Java.Lang.Object>())[key] = tag; }
        public Java.Lang.ICharSequence ContentDescriptionFormatted { get; set; }
        public string ContentDescription { get => ContentDescriptionFormatted?.ToString(); set => ContentDescriptionFormatted = value == null ? null : new Java.Lang.String(value); }

        public virtual ViewStates Visibility
        {
            get => _visibility;
            set
            {
                if (_visibility == value) return;
                var wasGone = _visibility == ViewStates.Gone || value == ViewStates.Gone;
                _visibility = value;
                OnVisibilityChanged(this, value);
                if (wasGone) RequestLayout();
            }
        }
        protected virtual void OnVisibilityChanged(View changedView, ViewStates visibility) { }
        public bool IsShown { get { View v = this; while (v != null) { if (v._visibility != ViewStates.Visible) return false; v = v._parent as View; } return _attached; } }

        public virtual bool Enabled { get => _enabled; set { _enabled = value; RefreshDrawableState(); } }
        public bool Clickable { get; set; }
        public bool LongClickable { get; set; }
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public virtual bool Activated { get; set; }
        public virtual bool Selected { get; set; }
        public virtual bool Pressed { get; set; }
        public bool HapticFeedbackEnabled { get; set; } = true;
        public bool SoundEffectsEnabled { get; set; } = true;
        public bool SaveEnabled { get; set; } = true;
        public bool FitsSystemWindows { get; set; }
        public bool KeepScreenOn { get; set; }
        public ImportantForAccessibility ImportantForAccessibility { get; set; }
        public LayoutDirection LayoutDirection { get; set; }
        public virtual TextAlignment TextAlignment { get; set; }
        public OverScrollMode OverScrollMode { get; set; }
        public bool VerticalScrollBarEnabled { get; set; }
        public bool HorizontalScrollBarEnabled { get; set; }
        public ScrollbarStyles ScrollBarStyle { get; set; }
        public bool NestedScrollingEnabled { get; set; }
        public bool DefaultFocusHighlightEnabled { get; set; } = true;
        public bool HasTransientState => false;
        public virtual bool IsInEditMode => false;
        public bool IsInTouchMode => true;
        public int DrawingCacheBackgroundColor { get; set; }
        public bool ClipToOutline { get; set; }
        public ViewOutlineProvider OutlineProvider { get; set; }
        public Android.Animation.StateListAnimator StateListAnimator { get; set; }
        public Android.Animation.LayoutTransition LayoutTransitionValue { get; set; }
        public int[] GetDrawableState() => DrawableState();
        internal int[] DrawableState()
        {
            var s = new List<int>();
            if (_enabled) s.Add(Android.Resource.Attribute.StateEnabled);
            if (_focused) s.Add(Android.Resource.Attribute.StateFocused);
            if (Pressed) s.Add(Android.Resource.Attribute.StatePressed);
            if (Selected) s.Add(Android.Resource.Attribute.StateSelected);
            if (Activated) s.Add(Android.Resource.Attribute.StateActivated);
            return s.ToArray();
        }
        public void RefreshDrawableState() => DrawableStateChanged();
        protected virtual void DrawableStateChanged() { _background?.SetState(DrawableState()); }
        public virtual void JumpDrawablesToCurrentState() { }

        // ---- geometry ----
        public float Alpha { get; set; } = 1f;
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public float TranslationZ { get; set; }
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
        public float Rotation { get; set; }
        public float RotationX { get; set; }
        public float RotationY { get; set; }
        public float PivotX { get; set; }
        public float PivotY { get; set; }
        public float Elevation { get; set; }
        public float GetX() => _left + TranslationX;
        public float GetY() => _top + TranslationY;
        public void SetX(float x) => TranslationX = x - _left;
        public void SetY(float y) => TranslationY = y - _top;
        public float Z => Elevation + TranslationZ;
        public Matrix Matrix => new Matrix();
        public int Left { get => _left; set => _left = value; }
        public int Top { get => _top; set => _top = value; }
        public int Right { get => _right; set => _right = value; }
        public int Bottom { get => _bottom; set => _bottom = value; }
        public int Width => _right - _left;
        public int Height => _bottom - _top;
        public int MeasuredWidth => _measuredWidth;
        public int MeasuredHeight => _measuredHeight;
        public int MeasuredWidthAndState => _measuredWidth;
        public int MeasuredHeightAndState => _measuredHeight;
        public int MinimumHeight { get; private set; }
        public int MinimumWidth { get; private set; }
        public void SetMinimumHeight(int minHeight) { MinimumHeight = minHeight; RequestLayout(); }
        public void SetMinimumWidth(int minWidth) { MinimumWidth = minWidth; RequestLayout(); }
        protected int SuggestedMinimumHeight => Math.Max(MinimumHeight, _background?.MinimumHeight ?? 0);
        protected int SuggestedMinimumWidth => Math.Max(MinimumWidth, _background?.MinimumWidth ?? 0);
        public int ScrollX { get; set; }
        public int ScrollY { get; set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public int PaddingStart => PaddingLeft;
        public int PaddingEnd => PaddingRight;
        public virtual void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; RequestLayout(); }
        public virtual void SetPaddingRelative(int start, int top, int end, int bottom) => SetPadding(start, top, end, bottom);

        ViewGroup.LayoutParams _layoutParameters;
        public virtual ViewGroup.LayoutParams LayoutParameters { get => _layoutParameters; set { _layoutParameters = value; RequestLayout(); } }

        // ---- background ----
        public Drawable Background { get => _background; set => SetBackground(value); }
        public void SetBackground(Drawable background) { _background = background; Invalidate(); }
        public void SetBackgroundDrawable(Drawable background) => SetBackground(background);
        public virtual void SetBackgroundColor(Color color) => _background = new ColorDrawable(color);
        public void SetBackgroundResource(int resid) => _background = resid == 0 ? null : Resources.GetDrawable(resid);
        public ColorStateList BackgroundTintList { get; set; }
        public PorterDuff.Mode BackgroundTintMode { get; set; }
        public Drawable Foreground { get; set; }

        // ---- tree ----
        public IViewParent Parent => _parent;
        public void BringToFront() => _parent?.BringChildToFront(this);
        public View RootView { get { View v = this; while (v._parent is View p) v = p; return v; } }
        public bool IsAttachedToWindow => _attached;
        public ViewTreeObserver ViewTreeObserver => _parent is View p ? p.ViewTreeObserver : (_observer ??= new ViewTreeObserver());
        public IBinder WindowToken => _attached ? WindowTokenInstance : null;
        static readonly IBinder WindowTokenInstance = new Binder();
        public IBinder ApplicationWindowToken => WindowToken;
        public WindowInsets RootWindowInsets => _attached ? new WindowInsets() : null;
        public Handler Handler => new Handler(Looper.MainLooper);
        public Display Display => _attached ? new Display() : null;

        public T FindViewById<T>(int id) where T : View => FindViewTraversal(id) as T;
        public View FindViewById(int id) => FindViewTraversal(id);
        internal virtual View FindViewTraversal(int id) => id != NoId && (Id == id || AndroidHost.Resources.SameResource(Id, id)) ? this : null;
        public T FindViewWithTag<T>(Java.Lang.Object tag) where T : View => FindViewWithTag(tag) as T;
        public View FindViewWithTag(Java.Lang.Object tag) => FindViewWithTagTraversal(tag);
        internal virtual View FindViewWithTagTraversal(Java.Lang.Object tag) => tag != null && Equals(tag, Tag) ? this : null;
        public virtual View FindFocus() => _focused ? this : null;
        public View FocusSearch(FocusSearchDirection direction) => null;
        public void FindViewsWithText(IList<View> outViews, Java.Lang.ICharSequence searched, FindViewsWith flags)
        {
            foreach (var v in ViewTree.FindByText(this, searched?.ToString() ?? "", exact: false)) if (!outViews.Contains(v)) outViews.Add(v);
        }

        internal void DispatchAttached()
        {
            if (_attached) return;
            _attached = true;
            if (_observer != null && _parent is View) { RootView.ViewTreeObserver.Merge(_observer); _observer = null; }
            OnAttachedToWindow();
            ViewAttachedToWindow?.Invoke(this, new ViewAttachedToWindowEventArgs(this));
            foreach (var l in _attachListeners.ToList()) l.OnViewAttachedToWindow(this);
            if (this is ViewGroup g) foreach (var c in g.Children.ToList()) c.DispatchAttached();
        }

        internal void DispatchDetached()
        {
            if (!_attached) return;
            if (this is ViewGroup g) foreach (var c in g.Children.ToList()) c.DispatchDetached();
            _attached = false;
            if (_focused) _focused = false;
            OnDetachedFromWindow();
            ViewDetachedFromWindow?.Invoke(this, new ViewDetachedFromWindowEventArgs(this));
            foreach (var l in _attachListeners.ToList()) l.OnViewDetachedFromWindow(this);
        }

        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }
        protected virtual void OnFinishInflate() { }
        internal void FinishInflate() => OnFinishInflate();
        public void AddOnAttachStateChangeListener(IOnAttachStateChangeListener listener) => _attachListeners.Add(listener);
        public void RemoveOnAttachStateChangeListener(IOnAttachStateChangeListener listener) => _attachListeners.Remove(listener);

        // ---- measure / layout (plain) ----
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) { OnMeasure(widthMeasureSpec, heightMeasureSpec); }
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            SetMeasuredDimension(GetDefaultSize(Math.Max(SuggestedMinimumWidth, ContentWidth() + PaddingLeft + PaddingRight), widthMeasureSpec),
                                 GetDefaultSize(Math.Max(SuggestedMinimumHeight, ContentHeight() + PaddingTop + PaddingBottom), heightMeasureSpec));
        }
        /// <summary>The size the content asks for when wrapping (text views: their text).</summary>
        internal virtual int ContentWidth() => 0;
        internal virtual int ContentHeight() => 0;
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { _measuredWidth = measuredWidth; _measuredHeight = measuredHeight; }
        public static int GetDefaultSize(int size, int measureSpec)
        {
            var mode = MeasureSpec.GetMode(measureSpec); var specSize = MeasureSpec.GetSize(measureSpec);
            return mode == MeasureSpecMode.Exactly ? specSize : mode == MeasureSpecMode.AtMost ? Math.Min(size, specSize) : size;
        }
        public static int ResolveSize(int size, int measureSpec) => GetDefaultSize(size, measureSpec);
        public static int ResolveSizeAndState(int size, int measureSpec, int childMeasuredState) => GetDefaultSize(size, measureSpec);

        public void Layout(int l, int t, int r, int b)
        {
            int ol = _left, ot = _top, or = _right, ob = _bottom;
            bool changed = ol != l || ot != t || or != r || ob != b;
            _left = l; _top = t; _right = r; _bottom = b;
            if (changed && (or - ol != r - l || ob - ot != b - t)) OnSizeChanged(r - l, b - t, or - ol, ob - ot);
            OnLayout(changed, l, t, r, b);
            _layoutRequested = false;
            if (changed)
            {
                var args = new LayoutChangeEventArgs(l, t, r, b, ol, ot, or, ob);
                LayoutChange?.Invoke(this, args);
                foreach (var li in _layoutListeners.ToList()) li.OnLayoutChange(this, l, t, r, b, ol, ot, or, ob);
            }
            LaidOut();
        }
        /// <summary>After each layout of this view (a texture view then makes its surface available).</summary>
        internal virtual void LaidOut() { }
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        public bool IsLayoutRequested => _layoutRequested;
        public bool IsLaidOut => !_layoutRequested && _attached;
        public virtual void RequestLayout()
        {
            _layoutRequested = true;
            if (_parent is View p) { if (!p._layoutRequested) p.RequestLayout(); }
            else if (_parent != null) _parent.RequestLayout();
            else if (_attached) ScheduleTraversal();
        }
        public void ForceLayout() => _layoutRequested = true;
        public void AddOnLayoutChangeListener(IOnLayoutChangeListener listener) => _layoutListeners.Add(listener);
        public void RemoveOnLayoutChangeListener(IOnLayoutChangeListener listener) => _layoutListeners.Remove(listener);

        bool _traversalScheduled;
        internal void ScheduleTraversal()
        {
            var root = RootView;
            if (root._traversalScheduled) return;
            root._traversalScheduled = true;
            AndroidHost.Post(() => { root._traversalScheduled = false; root.PerformTraversal(); });
        }

        /// <summary>Measures and lays out the tree at screen size, then fires the tree observer's GlobalLayout / PreDraw.</summary>
        internal void PerformTraversal()
        {
            if (!_attached) return;
            int w = AndroidHost.ScreenWidthPixels, h = AndroidHost.ScreenHeightPixels;
            try
            {
                Measure(MeasureSpec.MakeMeasureSpec(w, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(h, MeasureSpecMode.Exactly));
                Layout(0, 0, MeasuredWidth, MeasuredHeight);
            }
            catch (Exception e) { Log.Warn("View", "layout pass: " + e.Message); }
            ViewTreeObserver.DispatchGlobalLayout();
            ViewTreeObserver.DispatchPreDraw();
        }

        // ---- drawing (nothing) ----
        public virtual void Draw(Canvas canvas) { OnDraw(canvas); DispatchDraw(canvas); }
        protected virtual void OnDraw(Canvas canvas) { }
        protected virtual void DispatchDraw(Canvas canvas) { }
        public void Invalidate() { }
        public void Invalidate(Rect dirty) { }
        public void Invalidate(int l, int t, int r, int b) { }
        public void PostInvalidate() { }
        public void PostInvalidateOnAnimation() { }
        public void PostInvalidateDelayed(long delayMilliseconds) { }
        public void InvalidateOutline() { }
        public void InvalidateDrawable(Drawable drawable) { }
        public void ScheduleDrawable(Drawable who, Java.Lang.IRunnable what, long when) { }
        public void UnscheduleDrawable(Drawable who, Java.Lang.IRunnable what) { }
        public void SetWillNotDraw(bool willNotDraw) { }
        public LayerType LayerType { get; private set; }
        public void SetLayerType(LayerType layerType, Paint paint) => LayerType = layerType;
        public bool DrawingCacheEnabled { get; set; }
        public Bitmap GetDrawingCache(bool autoScale) => Bitmap.CreateBitmap(Math.Max(1, Width), Math.Max(1, Height), Bitmap.Config.Argb8888);
        public void BuildDrawingCache() { }
        public void DestroyDrawingCache() { }

        // ---- scroll ----
        public virtual void ScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }
        public virtual void ScrollBy(int x, int y) => ScrollTo(ScrollX + x, ScrollY + y);
        public virtual bool CanScrollVertically(int direction) => false;
        public virtual bool CanScrollHorizontally(int direction) => false;
        public bool RequestRectangleOnScreen(Rect rectangle) => false;
        public bool RequestRectangleOnScreen(Rect rectangle, bool immediate) => false;
        public event EventHandler<ScrollChangeEventArgs> ScrollChange;
        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt) => ScrollChange?.Invoke(this, new ScrollChangeEventArgs(l, t, oldl, oldt));

        // ---- location ----
        public void GetLocationOnScreen(int[] outLocation) { int x = 0, y = 0; View v = this; while (v != null) { x += v._left - v.ScrollX; y += v._top - v.ScrollY; v = v._parent as View; } outLocation[0] = x; outLocation[1] = y; }
        public void GetLocationInWindow(int[] outLocation) => GetLocationOnScreen(outLocation);
        public void GetDrawingRect(Rect outRect) => outRect.Set(ScrollX, ScrollY, ScrollX + Width, ScrollY + Height);
        public void GetHitRect(Rect outRect) => outRect.Set(_left, _top, _right, _bottom);
        public bool GetGlobalVisibleRect(Rect r) { var loc = new int[2]; GetLocationOnScreen(loc); r.Set(loc[0], loc[1], loc[0] + Width, loc[1] + Height); return IsShown && Width > 0 && Height > 0; }
        public bool GetLocalVisibleRect(Rect r) { r.Set(0, 0, Width, Height); return IsShown; }
        /// <summary>The screen, less the soft keyboard (40% of the height) while it is shown.</summary>
        public void GetWindowVisibleDisplayFrame(Rect outRect) => outRect.Set(0, 0, AndroidHost.ScreenWidthPixels, AndroidHost.KeyboardShown ? AndroidHost.ScreenHeightPixels * 6 / 10 : AndroidHost.ScreenHeightPixels);

        // ---- click ----
        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public void SetOnClickListener(IOnClickListener l) { _clickListener = l; if (l != null) Clickable = true; }
        public void SetOnLongClickListener(IOnLongClickListener l) { _longClickListener = l; if (l != null) LongClickable = true; }
        public bool HasOnClickListeners => _clickListener != null || Click != null;

        /// <summary>Runs the click listener and Click handlers (as a tap on an enabled view does).</summary>
        public virtual bool PerformClick()
        {
            bool handled = false;
            if (_clickListener != null) { _clickListener.OnClick(this); handled = true; }
            if (Click != null) { Click(this, EventArgs.Empty); handled = true; }
            return handled;
        }
        public bool CallOnClick() => PerformClick();
        public virtual bool PerformLongClick()
        {
            bool handled = false;
            if (_longClickListener != null) handled = _longClickListener.OnLongClick(this);
            if (LongClick != null) { var e = new LongClickEventArgs(true); LongClick(this, e); handled |= e.Handled; }
            return handled;
        }
        public bool PerformHapticFeedback(FeedbackConstants feedbackConstant) => true;
        public void PlaySoundEffect(SoundEffects soundConstant) { }

        // ---- touch ----
        public event EventHandler<TouchEventArgs> Touch;
        public void SetOnTouchListener(IOnTouchListener l) => _touchListener = l;
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (_touchListener != null && _enabled && _touchListener.OnTouch(this, e)) return true;
            if (Touch != null && _enabled) { var args = new TouchEventArgs(true, e); Touch(this, args); if (args.Handled) return true; }
            return OnTouchEvent(e);
        }
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (!_enabled) return Clickable;
            if (!Clickable && !LongClickable) return false;
            switch (e.Action)
            {
                case MotionEventActions.Down: Pressed = true; break;
                case MotionEventActions.Up: if (Pressed) { Pressed = false; PerformClick(); } break;
                case MotionEventActions.Cancel: Pressed = false; break;
            }
            return true;
        }
        public virtual bool OnGenericMotionEvent(MotionEvent e) => false;
        public virtual bool OnInterceptTouchEventInternal(MotionEvent e) => false;

        // ---- keys ----
        public event EventHandler<KeyEventArgs> KeyPress;
        public void SetOnKeyListener(IOnKeyListener l) => _keyListener = l;
        public virtual bool DispatchKeyEvent(KeyEvent e)
        {
            if (_keyListener != null && _keyListener.OnKey(this, e.KeyCode, e)) return true;
            if (KeyPress != null) { var args = new KeyEventArgs(true, e.KeyCode, e); KeyPress(this, args); if (args.Handled) return true; }
            return e.Action == KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : OnKeyUp(e.KeyCode, e);
        }
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnKeyLongPress(Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnKeyMultiple(Keycode keyCode, int count, KeyEvent e) => false;
        public virtual bool OnKeyPreIme(Keycode keyCode, KeyEvent e) => false;
        public virtual bool DispatchKeyEventPreIme(KeyEvent e) => false;

        // ---- focus ----
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public void SetOnFocusChangeListener(IOnFocusChangeListener l) => _focusListener = l;
        public IOnFocusChangeListener OnFocusChangeListener { get => _focusListener; set => _focusListener = value; }
        public virtual bool IsFocused => _focused;
        public virtual bool HasFocus => FindFocus() != null;
        public bool IsFocusable => Focusable || FocusableInTouchMode;
        public bool RequestFocus() => RequestFocus(FocusSearchDirection.Down, null);
        public bool RequestFocus(FocusSearchDirection direction) => RequestFocus(direction, null);
        public virtual bool RequestFocus(FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            if (!_enabled || _visibility != ViewStates.Visible) return false;
            if (_focused) return true;
            var old = RootView.FindFocus();
            if (old != null && old != this) old.SetFocused(false, direction);
            SetFocused(true, direction);
            return true;
        }
        public virtual void ClearFocus() { if (_focused) SetFocused(false, FocusSearchDirection.Forward); }
        internal void SetFocused(bool focused, FocusSearchDirection direction)
        {
            _focused = focused;
            OnFocusChanged(focused, direction, null);
            RefreshDrawableState();
        }
        protected virtual void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            _focusListener?.OnFocusChange(this, gainFocus);
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true, gainFocus));
        }

        // ---- posting ----
        public bool Post(Action action) { AndroidHost.Post(action); return true; }
        public bool Post(Java.Lang.IRunnable action) { AndroidHost.Post(action.Run); return true; }
        public bool PostDelayed(Action action, long delayMillis) { AndroidHost.Post(action, delayMillis); return true; }
        public bool PostDelayed(Java.Lang.IRunnable action, long delayMillis) { AndroidHost.Post(action.Run, delayMillis); return true; }
        public void PostOnAnimation(Action action) => AndroidHost.Post(action);
        public void PostOnAnimation(Java.Lang.IRunnable action) => AndroidHost.Post(action.Run);
        public void PostOnAnimationDelayed(Java.Lang.IRunnable action, long delayMillis) => AndroidHost.Post(action.Run, delayMillis);
        public bool RemoveCallbacks(Action action) { Looper.MainLooper.RemoveAll(null, action); return true; }
        public bool RemoveCallbacks(Java.Lang.IRunnable action) => true;

        // ---- animation ----
        ViewPropertyAnimator _animator;
        public ViewPropertyAnimator Animate() => _animator ??= new ViewPropertyAnimator(this);
        public Android.Views.Animations.Animation Animation { get; private set; }
        public void StartAnimation(Android.Views.Animations.Animation animation) { Animation = animation; animation?.StartOn(this); }
        public void SetAnimation(Android.Views.Animations.Animation animation) => Animation = animation;
        public void ClearAnimation() { Animation?.Cancel(); Animation = null; }
        public bool HasOverlappingRendering => true;

        // ---- saved state ----
        protected virtual IParcelable OnSaveInstanceState() => AbsSavedState.EmptyState;
        protected virtual void OnRestoreInstanceState(IParcelable state) { }
        public void SaveHierarchyState(SparseArray container) { }
        public void RestoreHierarchyState(SparseArray container) { }

        // ---- system ui ----
        public StatusBarVisibility SystemUiVisibility { get; set; }
        public event EventHandler<SystemUiVisibilityChangeEventArgs> SystemUiVisibilityChange;
        public WindowInsets OnApplyWindowInsets(WindowInsets insets) => insets;
        public WindowInsets DispatchApplyWindowInsets(WindowInsets insets) => insets;
        public void RequestApplyInsets() { }
        public void SetOnApplyWindowInsetsListener(IOnApplyWindowInsetsListener listener) { }
        public void SendAccessibilityEvent(int eventType) { }
        public void AnnounceForAccessibility(string text) { }
        public string TransitionName { get; set; }
        public void SetAutofillHints(params string[] autofillHints) { AutofillHints = autofillHints; }
        public string[] AutofillHints { get; private set; }
        public AutofillType ImportantForAutofill { get; set; }

        // ---- events ----
        public event EventHandler<LayoutChangeEventArgs> LayoutChange;
        public event EventHandler<ViewAttachedToWindowEventArgs> ViewAttachedToWindow;
        public event EventHandler<ViewDetachedFromWindowEventArgs> ViewDetachedFromWindow;
        public event EventHandler<DragEventArgs> Drag;
        public event EventHandler<GenericMotionEventArgs> GenericMotion;
        public event EventHandler<HoverEventArgs> Hover;
        public event EventHandler<CreateContextMenuEventArgs> ContextMenuCreated;

        public override string ToString()
        {
            var name = Id != NoId ? AndroidHost.Resources.GetEntryName(Id) : null;
            return GetType().Name + (name != null ? "{@id/" + name + "}" : "");
        }

        // ---- nested types ----
        public interface IOnClickListener { void OnClick(View v); }
        public interface IOnLongClickListener { bool OnLongClick(View v); }
        public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }
        public interface IOnFocusChangeListener { void OnFocusChange(View v, bool hasFocus); }
        public interface IOnKeyListener { bool OnKey(View v, Keycode keyCode, KeyEvent e); }
        public interface IOnLayoutChangeListener { void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom); }
        public interface IOnAttachStateChangeListener { void OnViewAttachedToWindow(View attachedView); void OnViewDetachedFromWindow(View detachedView); }
        public interface IOnScrollChangeListener { void OnScrollChange(View v, int scrollX, int scrollY, int oldScrollX, int oldScrollY); }
        public interface IOnCreateContextMenuListener { void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo); }
        public interface IOnApplyWindowInsetsListener { WindowInsets OnApplyWindowInsets(View v, WindowInsets insets); }
        public interface IOnSystemUiVisibilityChangeListener { void OnSystemUiVisibilityChange(StatusBarVisibility visibility); }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool handled, bool hasFocus) { Handled = handled; HasFocus = hasFocus; }
            public bool Handled { get; set; }
            public bool HasFocus { get; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; }
            public bool Handled { get; set; }
            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
        }

        public class LayoutChangeEventArgs : EventArgs
        {
            public LayoutChangeEventArgs(int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
            { Left = left; Top = top; Right = right; Bottom = bottom; OldLeft = oldLeft; OldTop = oldTop; OldRight = oldRight; OldBottom = oldBottom; }
            public int Left { get; } public int Top { get; } public int Right { get; } public int Bottom { get; }
            public int OldLeft { get; } public int OldTop { get; } public int OldRight { get; } public int OldBottom { get; }
        }

        public class ViewAttachedToWindowEventArgs : EventArgs
        {
            public ViewAttachedToWindowEventArgs(View attachedView) { AttachedView = attachedView; }
            public View AttachedView { get; }
        }

        public class ViewDetachedFromWindowEventArgs : EventArgs
        {
            public ViewDetachedFromWindowEventArgs(View detachedView) { DetachedView = detachedView; }
            public View DetachedView { get; }
        }

        public class ScrollChangeEventArgs : EventArgs
        {
            public ScrollChangeEventArgs(int scrollX, int scrollY, int oldScrollX, int oldScrollY) { ScrollX = scrollX; ScrollY = scrollY; OldScrollX = oldScrollX; OldScrollY = oldScrollY; }
            public int ScrollX { get; } public int ScrollY { get; } public int OldScrollX { get; } public int OldScrollY { get; }
        }

        public class SystemUiVisibilityChangeEventArgs : EventArgs { public StatusBarVisibility Visibility { get; set; } }
        public class DragEventArgs : EventArgs { public bool Handled { get; set; } }
        public class GenericMotionEventArgs : EventArgs { public bool Handled { get; set; } }
        public class HoverEventArgs : EventArgs { public bool Handled { get; set; } }
        public class CreateContextMenuEventArgs : EventArgs { }

        public static class MeasureSpec
        {
            const int ModeMask = unchecked((int)0xC0000000);
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & ~ModeMask) | ((int)mode & ModeMask);
            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & ModeMask);
            public static int GetSize(int measureSpec) => measureSpec & ~ModeMask;
        }

        public class BaseSavedState : AbsSavedState
        {
            public BaseSavedState(IParcelable superState) : base(superState) { }
            public BaseSavedState(Parcel source) : base(source) { }
            protected BaseSavedState(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        }
    }

    [Flags] public enum FindViewsWith { Text = 1, ContentDescription = 2 }
    public enum FeedbackConstants { LongPress = 0, VirtualKey = 1, KeyboardTap = 3, ContextClick = 6, Confirm = 16, Reject = 17 }
    public enum SoundEffects { Click = 0 }
    public enum AutofillType { Auto = 0, Yes = 1, No = 2 }
    public interface IContextMenu : IMenu { }
    public interface IContextMenuContextMenuInfo { }
    public interface IMenu { }
    public interface IMenuItem { int ItemId { get; } }

    public abstract class AbsSavedState : Java.Lang.Object, IParcelable
    {
        public static readonly AbsSavedState EmptyState = new EmptyAbsSavedState();
        sealed class EmptyAbsSavedState : AbsSavedState { }
        readonly IParcelable _superState;
        AbsSavedState() { }
        protected AbsSavedState(IParcelable superState) { _superState = superState == EmptyState ? null : superState; }
        protected AbsSavedState(Parcel source) { }
        protected AbsSavedState(Parcel source, Java.Lang.ClassLoader loader) { }
        protected AbsSavedState(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public IParcelable SuperState => _superState;
        public virtual int DescribeContents() => 0;
        public virtual void WriteToParcel(Parcel dest, ParcelableWriteFlags flags) { }
    }

    public class ViewOutlineProvider : Java.Lang.Object
    {
        public static ViewOutlineProvider Background { get; } = new ViewOutlineProvider();
        public static ViewOutlineProvider Bounds { get; } = new ViewOutlineProvider();
        public static ViewOutlineProvider PaddedBounds { get; } = new ViewOutlineProvider();
        public virtual void GetOutline(View view, Outline outline) { }
    }
}

namespace Android.Views.Accessibility
{
    public interface IAccessibilityEventSource { }
}
