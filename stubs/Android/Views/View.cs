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
    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }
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
        void RemoveView(View view);
    }

    public interface IBinder { }
    sealed class Binder : Java.Lang.Object, IBinder { }

    public class View : Java.Lang.Object, Android.Graphics.Drawables.Drawable.ICallback, KeyEvent.ICallback, Android.Views.Accessibility.IAccessibilityEventSource
    {
        public const int NoId = -1;
        static int _nextGeneratedId = 1;

        Context _context;
        ViewStates _visibility = ViewStates.Visible;
        bool _enabled = true;
        Drawable _background;
        ViewTreeObserver _observer;
        internal IViewParent _parent;
        internal bool _attached;
        bool _focused;
        int _left, _top, _right, _bottom, _measuredWidth, _measuredHeight;
        bool _layoutRequested = true;
        IOnTouchListener _touchListener;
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
        /// <summary>
        /// Ids start above 0x00F00000 and never wrap in this stub, unlike Android, which hands them
        /// out from 1 and wraps back to 1 past 0x00FFFFFF.
        /// </summary>
        public static int GenerateViewId() => 0x00F00000 + System.Threading.Interlocked.Increment(ref _nextGeneratedId);
        public Java.Lang.Object Tag { get; set; }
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
        public virtual TextAlignment TextAlignment { get; set; }
        public OverScrollMode OverScrollMode { get; set; }
        public bool VerticalScrollBarEnabled { get; set; }
        public bool NestedScrollingEnabled { get; set; }
        public bool DefaultFocusHighlightEnabled { get; set; } = true;
        public virtual bool IsInEditMode => false;
        public bool ClipToOutline { get; set; }
        public Android.Animation.StateListAnimator StateListAnimator { get; set; }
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
        public int Left { get => _left; set => _left = value; }
        public int Top { get => _top; set => _top = value; }
        public int Right { get => _right; set => _right = value; }
        public int Bottom { get => _bottom; set => _bottom = value; }
        public int Width => _right - _left;
        public int Height => _bottom - _top;
        public int MeasuredWidth => _measuredWidth;
        public int MeasuredHeight => _measuredHeight;
        public int MinimumHeight { get; private set; }
        public int MinimumWidth { get; private set; }
        public void SetMinimumHeight(int minHeight) { MinimumHeight = minHeight; RequestLayout(); }
        protected int SuggestedMinimumHeight => Math.Max(MinimumHeight, _background?.MinimumHeight ?? 0);
        protected int SuggestedMinimumWidth => Math.Max(MinimumWidth, _background?.MinimumWidth ?? 0);
        public int ScrollX { get; set; }
        public int ScrollY { get; set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public virtual void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; RequestLayout(); }

        ViewGroup.LayoutParams _layoutParameters;
        public virtual ViewGroup.LayoutParams LayoutParameters { get => _layoutParameters; set { _layoutParameters = value; RequestLayout(); } }

        // ---- background ----
        public Drawable Background { get => _background; set => SetBackground(value); }
        public void SetBackground(Drawable background) { _background = background; Invalidate(); }
        public virtual void SetBackgroundColor(Color color) => _background = new ColorDrawable(color);
        public void SetBackgroundResource(int resid) => _background = resid == 0 ? null : Resources.GetDrawable(resid);

        // ---- tree ----
        public IViewParent Parent => _parent;
        public void BringToFront() => _parent?.BringChildToFront(this);
        public View RootView { get { View v = this; while (v._parent is View p) v = p; return v; } }
        public bool IsAttachedToWindow => _attached;
        public ViewTreeObserver ViewTreeObserver => _parent is View p ? p.ViewTreeObserver : (_observer ??= new ViewTreeObserver());
        public IBinder WindowToken => _attached ? WindowTokenInstance : null;
        static readonly IBinder WindowTokenInstance = new Binder();
        public WindowInsets RootWindowInsets => _attached ? new WindowInsets() : null;
        public Display Display => _attached ? new Display() : null;

        public T FindViewById<T>(int id) where T : View => FindViewTraversal(id) as T;
        public View FindViewById(int id) => FindViewTraversal(id);
        internal virtual View FindViewTraversal(int id) => id != NoId && (Id == id || AndroidHost.Resources.SameResource(Id, id)) ? this : null;
        public View FindViewWithTag(Java.Lang.Object tag) => FindViewWithTagTraversal(tag);
        internal virtual View FindViewWithTagTraversal(Java.Lang.Object tag) => tag != null && Equals(tag, Tag) ? this : null;
        public virtual View FindFocus() => _focused ? this : null;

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

        // ---- measure / layout (plain) ----
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) { OnMeasure(widthMeasureSpec, heightMeasureSpec); }
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Adds content size and padding to the minimum before applying the spec, unlike
            // Android, whose base onMeasure passes only the suggested minimum size to
            // getDefaultSize.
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
            // AtMost gives the smaller of size and spec size in this stub, unlike Android, which
            // returns the spec size for both AtMost and Exactly.
            return mode == MeasureSpecMode.Exactly ? specSize : mode == MeasureSpecMode.AtMost ? Math.Min(size, specSize) : size;
        }

        public void Layout(int l, int t, int r, int b)
        {
            int ol = _left, ot = _top, or = _right, ob = _bottom;
            bool changed = ol != l || ot != t || or != r || ob != b;
            _left = l; _top = t; _right = r; _bottom = b;
            if (changed && (or - ol != r - l || ob - ot != b - t)) OnSizeChanged(r - l, b - t, or - ol, ob - ot);
            // OnLayout runs on every call here, unlike Android, which calls onLayout only when the
            // bounds changed or a layout was requested.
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
        public virtual void RequestLayout()
        {
            _layoutRequested = true;
            if (_parent is View p) { if (!p._layoutRequested) p.RequestLayout(); }
            else if (_parent != null) _parent.RequestLayout();
            else if (_attached) ScheduleTraversal();
        }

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
        /// <summary>
        /// Does nothing here, unlike Android, which marks the view dirty and schedules a redraw;
        /// PostInvalidate and SetWillNotDraw are likewise empty.
        /// </summary>
        public void Invalidate() { }
        public void PostInvalidate() { }
        public void SetWillNotDraw(bool willNotDraw) { }
        public LayerType LayerType { get; private set; }
        public void SetLayerType(LayerType layerType, Paint paint) => LayerType = layerType;

        // ---- scroll ----
        public virtual void ScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }
        public virtual void ScrollBy(int x, int y) => ScrollTo(ScrollX + x, ScrollY + y);
        public virtual bool CanScrollVertically(int direction) => false;
        /// <summary>
        /// Always false in this stub, unlike Android, which asks the parents to scroll the
        /// rectangle into view and returns whether any scrolled.
        /// </summary>
        public bool RequestRectangleOnScreen(Rect rectangle) => false;
        public event EventHandler<ScrollChangeEventArgs> ScrollChange;
        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt) => ScrollChange?.Invoke(this, new ScrollChangeEventArgs(l, t, oldl, oldt));

        // ---- location ----
        public void GetLocationOnScreen(int[] outLocation) { int x = 0, y = 0; View v = this; while (v != null) { x += v._left - v.ScrollX; y += v._top - v.ScrollY; v = v._parent as View; } outLocation[0] = x; outLocation[1] = y; }
        public void GetDrawingRect(Rect outRect) => outRect.Set(ScrollX, ScrollY, ScrollX + Width, ScrollY + Height);
        public void GetHitRect(Rect outRect) => outRect.Set(_left, _top, _right, _bottom);
        public bool GetGlobalVisibleRect(Rect r) { var loc = new int[2]; GetLocationOnScreen(loc); r.Set(loc[0], loc[1], loc[0] + Width, loc[1] + Height); return IsShown && Width > 0 && Height > 0; }
        /// <summary>The screen, less the soft keyboard (40% of the height) while it is shown.</summary>
        public void GetWindowVisibleDisplayFrame(Rect outRect) => outRect.Set(0, 0, AndroidHost.ScreenWidthPixels, AndroidHost.KeyboardShown ? AndroidHost.ScreenHeightPixels * 6 / 10 : AndroidHost.ScreenHeightPixels);

        // ---- click ----
        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;

        /// <summary>Runs the click listener and Click handlers (as a tap on an enabled view does).</summary>
        public virtual bool PerformClick()
        {
            bool handled = false;
            if (Click != null) { Click(this, EventArgs.Empty); handled = true; }
            return handled;
        }
        public bool CallOnClick() => PerformClick();
        public virtual bool PerformLongClick()
        {
            bool handled = false;
            if (LongClick != null) { var e = new LongClickEventArgs(true); LongClick(this, e); handled |= e.Handled; }
            return handled;
        }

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
            // A disabled view reports only Clickable here, unlike Android, which also consumes the
            // event when it is long-clickable.
            if (!_enabled) return Clickable;
            if (!Clickable && !LongClickable) return false;
            // No long-press timer runs and Move never clears the pressed state, so touch never
            // calls PerformLongClick here, unlike Android.
            switch (e.Action)
            {
                case MotionEventActions.Down: Pressed = true; break;
                case MotionEventActions.Up: if (Pressed) { Pressed = false; PerformClick(); } break;
                case MotionEventActions.Cancel: Pressed = false; break;
            }
            return true;
        }

        // ---- keys ----
        public event EventHandler<KeyEventArgs> KeyPress;
        public virtual bool DispatchKeyEvent(KeyEvent e)
        {
            if (KeyPress != null) { var args = new KeyEventArgs(true, e.KeyCode, e); KeyPress(this, args); if (args.Handled) return true; }
            return e.Action == KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : OnKeyUp(e.KeyCode, e);
        }
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) => false;

        // ---- focus ----
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public virtual bool IsFocused => _focused;
        public virtual bool HasFocus => FindFocus() != null;
        public bool IsFocusable => Focusable || FocusableInTouchMode;
        public bool RequestFocus() => RequestFocus(FocusSearchDirection.Down, null);
        public virtual bool RequestFocus(FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            // Focusable and FocusableInTouchMode are not checked, so any enabled visible view
            // takes focus here, unlike Android, which refuses views that are not focusable.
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
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true, gainFocus));
        }

        // ---- posting ----
        public bool Post(Action action) { AndroidHost.Post(action); return true; }
        public bool PostDelayed(Action action, long delayMillis) { AndroidHost.Post(action, delayMillis); return true; }
        public void PostOnAnimationDelayed(Java.Lang.IRunnable action, long delayMillis) => AndroidHost.Post(action.Run, delayMillis);

        // ---- animation ----
        ViewPropertyAnimator _animator;
        public ViewPropertyAnimator Animate() => _animator ??= new ViewPropertyAnimator(this);
        public Android.Views.Animations.Animation Animation { get; private set; }
        public void StartAnimation(Android.Views.Animations.Animation animation) { Animation = animation; animation?.StartOn(this); }
        public void ClearAnimation() { Animation?.Cancel(); Animation = null; }

        // ---- saved state ----
        protected virtual IParcelable OnSaveInstanceState() => AbsSavedState.EmptyState;
        protected virtual void OnRestoreInstanceState(IParcelable state) { }

        // ---- system ui ----
        public StatusBarVisibility SystemUiVisibility { get; set; }
        public void SetAutofillHints(params string[] autofillHints) { AutofillHints = autofillHints; }
        public string[] AutofillHints { get; private set; }

        // ---- events ----
        public event EventHandler<LayoutChangeEventArgs> LayoutChange;
        public event EventHandler<ViewAttachedToWindowEventArgs> ViewAttachedToWindow;
        public event EventHandler<ViewDetachedFromWindowEventArgs> ViewDetachedFromWindow;

        public override string ToString()
        {
            var name = Id != NoId ? AndroidHost.Resources.GetEntryName(Id) : null;
            return GetType().Name + (name != null ? "{@id/" + name + "}" : "");
        }

        public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }
        public interface IOnLayoutChangeListener { void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom); }
        public interface IOnAttachStateChangeListener { void OnViewAttachedToWindow(View attachedView); void OnViewDetachedFromWindow(View detachedView); }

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

    public abstract class AbsSavedState : Java.Lang.Object, IParcelable
    {
        public static readonly AbsSavedState EmptyState = new EmptyAbsSavedState();
        sealed class EmptyAbsSavedState : AbsSavedState { }
        readonly IParcelable _superState;
        AbsSavedState() { }
        protected AbsSavedState(IParcelable superState) { _superState = superState == EmptyState ? null : superState; }
        /// <summary>
        /// Ignores the parcel, so SuperState stays null, unlike Android, which reads the super
        /// state from it; WriteToParcel below likewise writes nothing.
        /// </summary>
        protected AbsSavedState(Parcel source) { }
        protected AbsSavedState(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public IParcelable SuperState => _superState;
        public virtual int DescribeContents() => 0;
        public virtual void WriteToParcel(Parcel dest, ParcelableWriteFlags flags) { }
    }

    public class ViewOutlineProvider : Java.Lang.Object
    {
        public static ViewOutlineProvider Background { get; } = new ViewOutlineProvider();
        /// <summary>
        /// Leaves the outline untouched, unlike Android's BACKGROUND provider, which takes the
        /// outline from the view's background drawable.
        /// </summary>
        public virtual void GetOutline(View view, Outline outline) { }
    }
}

namespace Android.Views.Accessibility
{
    public interface IAccessibilityEventSource { }
}
