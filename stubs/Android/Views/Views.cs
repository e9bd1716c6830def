// Stands in for the rest of Mono.Android's Android.Views: ViewTreeObserver (listeners fired by the plain layout pass),
// MotionEvent/KeyEvent (values), Window (flags and attributes kept, decor view holding the content), IWindowManager,
// Display, WindowInsets, ViewPropertyAnimator (applies end values at once), ContextThemeWrapper, GestureDetector,
// ViewConfiguration, OrientationEventListener, Surface/TextureView (its surface available once attached and laid out),
// and Android.Views.InputMethods.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public sealed class ViewTreeObserver : Java.Lang.Object
    {
        readonly List<IOnGlobalLayoutListener> _globalLayout = new List<IOnGlobalLayoutListener>();
        readonly List<IOnPreDrawListener> _preDraw = new List<IOnPreDrawListener>();
        readonly List<IOnScrollChangedListener> _scroll = new List<IOnScrollChangedListener>();
        readonly List<IOnGlobalFocusChangeListener> _focus = new List<IOnGlobalFocusChangeListener>();

        public bool IsAlive { get; private set; } = true;
        EventHandler _globalLayoutEv, _drawEv, _scrollEv;
        EventHandler<PreDrawEventArgs> _preDrawEv;
        public event EventHandler GlobalLayout { add => _globalLayoutEv += value; remove => _globalLayoutEv -= value; }
        public event EventHandler<PreDrawEventArgs> PreDraw { add => _preDrawEv += value; remove => _preDrawEv -= value; }
        public event EventHandler Draw { add => _drawEv += value; remove => _drawEv -= value; }
        public event EventHandler ScrollChanged { add => _scrollEv += value; remove => _scrollEv -= value; }
        public event EventHandler<GlobalFocusChangeEventArgs> GlobalFocusChange;
        public event EventHandler<TouchModeChangeEventArgs> TouchModeChange;

        /// <summary>Takes over the listeners of a detached subtree's observer when the subtree is attached (as Android does).</summary>
        internal void Merge(ViewTreeObserver other)
        {
            if (other == null || other == this) return;
            _globalLayout.AddRange(other._globalLayout); _preDraw.AddRange(other._preDraw); _scroll.AddRange(other._scroll); _focus.AddRange(other._focus);
            _globalLayoutEv += other._globalLayoutEv; _preDrawEv += other._preDrawEv; _drawEv += other._drawEv; _scrollEv += other._scrollEv;
            other._globalLayout.Clear(); other._preDraw.Clear(); other._scroll.Clear(); other._focus.Clear();
            other._globalLayoutEv = null; other._preDrawEv = null; other._drawEv = null; other._scrollEv = null;
            other.IsAlive = false;
        }

        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => _globalLayout.Add(listener);
        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener victim) => _globalLayout.Remove(victim);
        public void RemoveGlobalOnLayoutListener(IOnGlobalLayoutListener victim) => _globalLayout.Remove(victim);
        public void AddOnPreDrawListener(IOnPreDrawListener listener) => _preDraw.Add(listener);
        public void RemoveOnPreDrawListener(IOnPreDrawListener victim) => _preDraw.Remove(victim);
        public void AddOnScrollChangedListener(IOnScrollChangedListener listener) => _scroll.Add(listener);
        public void RemoveOnScrollChangedListener(IOnScrollChangedListener victim) => _scroll.Remove(victim);
        public void AddOnGlobalFocusChangeListener(IOnGlobalFocusChangeListener listener) => _focus.Add(listener);
        public void RemoveOnGlobalFocusChangeListener(IOnGlobalFocusChangeListener victim) => _focus.Remove(victim);

        public void DispatchOnGlobalLayout() => DispatchGlobalLayout();
        internal void DispatchGlobalLayout()
        {
            foreach (var l in _globalLayout.ToList()) l.OnGlobalLayout();
            _globalLayoutEv?.Invoke(this, EventArgs.Empty);
        }
        internal void DispatchPreDraw()
        {
            foreach (var l in _preDraw.ToList()) l.OnPreDraw();
            _preDrawEv?.Invoke(this, new PreDrawEventArgs(true));
            _drawEv?.Invoke(this, EventArgs.Empty);
        }

        public interface IOnGlobalLayoutListener { void OnGlobalLayout(); }
        public interface IOnPreDrawListener { bool OnPreDraw(); }
        public interface IOnScrollChangedListener { void OnScrollChanged(); }
        public interface IOnGlobalFocusChangeListener { void OnGlobalFocusChanged(View oldFocus, View newFocus); }
        public interface IOnTouchModeChangeListener { void OnTouchModeChanged(bool isInTouchMode); }
        public interface IOnDrawListener { void OnDraw(); }

        public class PreDrawEventArgs : EventArgs { public PreDrawEventArgs(bool handled) { Handled = handled; } public bool Handled { get; set; } }
        public class GlobalFocusChangeEventArgs : EventArgs { public View OldFocus { get; set; } public View NewFocus { get; set; } }
        public class TouchModeChangeEventArgs : EventArgs { public bool IsInTouchMode { get; set; } }
    }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, HoverMove = 7, Scroll = 8, HoverEnter = 9, HoverExit = 10, Mask = 255 }
    [Flags] public enum MetaKeyStates { None = 0 }

    public class InputEvent : Java.Lang.Object { }

    public sealed class MotionEvent : InputEvent
    {
        float _x, _y;
        MotionEvent() { }
        public MotionEventActions Action { get; private set; }
        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;
        public long DownTime { get; private set; }
        public long EventTime { get; private set; }
        public int MetaState { get; private set; }
        public float RawX => _x;
        public float RawY => _y;
        public int PointerCount => 1;
        public int ActionIndex => 0;
        public float GetX() => _x;
        public float GetY() => _y;
        public float GetX(int pointerIndex) => _x;
        public float GetY(int pointerIndex) => _y;
        public int GetPointerId(int pointerIndex) => 0;
        public int FindPointerIndex(int pointerId) => 0;
        public void SetLocation(float x, float y) { _x = x; _y = y; }
        public void OffsetLocation(float deltaX, float deltaY) { _x += deltaX; _y += deltaY; }
        public void Recycle() { }
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) =>
            new MotionEvent { DownTime = downTime, EventTime = eventTime, Action = action, _x = x, _y = y, MetaState = metaState };
        public static MotionEvent Obtain(long downTime, long eventTime, int action, float x, float y, int metaState) => Obtain(downTime, eventTime, (MotionEventActions)action, x, y, metaState);
        public static MotionEvent Obtain(MotionEvent other) => Obtain(other.DownTime, other.EventTime, other.Action, other._x, other._y, other.MetaState);
    }

    public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }

    public enum Keycode
    {
        Unknown = 0, Back = 4, Num0 = 7, Num1 = 8, Num2 = 9, Num3 = 10, Num4 = 11, Num5 = 12, Num6 = 13, Num7 = 14, Num8 = 15, Num9 = 16,
        DpadUp = 19, DpadDown = 20, DpadLeft = 21, DpadRight = 22, DpadCenter = 23, Tab = 61, Space = 62, Enter = 66, Del = 67, Menu = 82, Search = 84, Escape = 111, ForwardDel = 112,
    }

    public class KeyEvent : InputEvent
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
        public int RepeatCount { get; set; }
        public bool IsCanceled => false;
        public int UnicodeChar => KeyCode >= Keycode.Num0 && KeyCode <= Keycode.Num9 ? '0' + (KeyCode - Keycode.Num0) : 0;
        public char DisplayLabel => (char)UnicodeChar;
        public interface ICallback { }
    }

    public enum SoftInput
    {
        StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5,
        AdjustUnspecified = 0, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48, MaskState = 15, MaskAdjust = 240,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        DimBehind = 2, NotFocusable = 8, NotTouchable = 16, KeepScreenOn = 128, LayoutInScreen = 256, LayoutNoLimits = 512,
        Fullscreen = 1024, ForceNotFullscreen = 2048, Secure = 8192, TranslucentStatus = 67108864, TranslucentNavigation = 134217728,
        DrawsSystemBarBackgrounds = int.MinValue, LayoutInsetDecor = 65536, AltFocusableIm = 131072, WatchOutsideTouch = 262144, ShowWhenLocked = 524288,
    }

    public enum WindowFeatures { OptionsPanel = 0, NoTitle = 1, Progress = 2, ActionBar = 8, ActionBarOverlay = 9, ContentTransitions = 12 }
    public enum LayoutInDisplayCutoutMode { Default = 0, ShortEdges = 1, Never = 2, Always = 3 }
    public enum SurfaceOrientation { Rotation0 = 0, Rotation90 = 1, Rotation180 = 2, Rotation270 = 3 }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }
        public WindowManagerLayoutParams(int w, int h) : base(w, h) { }
        public WindowManagerFlags Flags { get; set; }
        public SoftInput SoftInputMode { get; set; }
        public GravityFlags Gravity { get; set; }
        public float DimAmount { get; set; }
        public float Alpha { get; set; } = 1f;
        public int X { get; set; }
        public int Y { get; set; }
        public int WindowAnimations { get; set; }
        public float ScreenBrightness { get; set; } = -1f;
        public LayoutInDisplayCutoutMode LayoutInDisplayCutoutMode { get; set; }
        public int Type { get; set; }
    }

    /// <summary>A window: flags, attributes and status bar colour kept; the decor view holds the activity's content.</summary>
    public class Window : Java.Lang.Object
    {
        internal Window(Context context) { Context = context; DecorView = new DecorView(context); }
        public Context Context { get; }
        public View DecorView { get; }
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
        public Color StatusBarColor { get; private set; }
        public Color NavigationBarColor { get; private set; }
        public View CurrentFocus => DecorView.FindFocus();
        public IWindowManager WindowManager => new WindowManagerImpl();
        public Drawable Background { get; private set; }
        public bool IsActive => true;
        public void AddFlags(WindowManagerFlags flags) { Attributes.Flags |= flags; }
        public void ClearFlags(WindowManagerFlags flags) { Attributes.Flags &= ~flags; }
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) { Attributes.Flags = (Attributes.Flags & ~mask) | (flags & mask); }
        public void SetSoftInputMode(SoftInput mode) { Attributes.SoftInputMode = mode; }
        public void SetStatusBarColor(Color color) => StatusBarColor = color;
        public void SetNavigationBarColor(Color color) => NavigationBarColor = color;
        public void SetBackgroundDrawable(Drawable drawable) => Background = drawable;
        public void SetBackgroundDrawableResource(int resId) => Background = Context?.Resources.GetDrawable(resId);
        public void SetLayout(int width, int height) { Attributes.Width = width; Attributes.Height = height; }
        public void SetGravity(GravityFlags gravity) => Attributes.Gravity = gravity;
        public void SetDimAmount(float amount) => Attributes.DimAmount = amount;
        public void SetWindowAnimations(int resId) => Attributes.WindowAnimations = resId;
        public bool RequestFeature(WindowFeatures featureId) => true;
        public void SetDecorFitsSystemWindows(bool decorFitsSystemWindows) { }
        public IWindowInsetsController InsetsController => null;
        public T FindViewById<T>(int id) where T : View => DecorView.FindViewById<T>(id);
        public View FindViewById(int id) => DecorView.FindViewById(id);
        public void SetContentView(View view) { var content = ((ViewGroup)DecorView).GetChildAt(0) as ViewGroup; content?.RemoveAllViews(); content?.AddView(view); }
        public void SetType(int type) { Attributes.Type = type; }
        public interface ICallback { }
    }

    public interface IWindowInsetsController { void Hide(int types); void Show(int types); }

    /// <summary>The window's root: holds the content frame (android.R.id.content).</summary>
    internal sealed class DecorView : ViewGroup
    {
        internal DecorView(Context context) : base(context)
        {
            LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            var content = new Android.Widget.FrameLayout(context) { Id = Android.Resource.Id.Content };
            AddView(content, new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent));
        }
        internal ViewGroup Content => (ViewGroup)GetChildAt(0);
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutChildrenPlain();
        internal void Attach() { DispatchAttached(); ScheduleTraversal(); }
        internal void Detach() => DispatchDetached();
        public override void RequestLayout() { base.RequestLayout(); if (IsAttachedToWindow) ScheduleTraversal(); }
    }

    public interface IWindowManager : IViewManager
    {
        Display DefaultDisplay { get; }
    }

    sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay => new Display();
        public void AddView(View view, ViewGroup.LayoutParams @params) { view.LayoutParameters = @params; view.DispatchAttached(); }
        public void RemoveView(View view) => view.DispatchDetached();
        public void UpdateViewLayout(View view, ViewGroup.LayoutParams @params) => view.LayoutParameters = @params;
    }

    public class Display : Java.Lang.Object
    {
        public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;
        public int Width => AndroidHost.ScreenWidthPixels;
        public int Height => AndroidHost.ScreenHeightPixels;
        public int DisplayId => 0;
        public float RefreshRate => 60f;
        public void GetMetrics(DisplayMetrics outMetrics) => outMetrics.SetTo(DisplayMetrics.Current());
        public void GetRealMetrics(DisplayMetrics outMetrics) => outMetrics.SetTo(DisplayMetrics.Current());
        public void GetSize(Point outSize) => outSize.Set(Width, Height);
        public void GetRealSize(Point outSize) => outSize.Set(Width, Height);
        public void GetRectSize(Rect outSize) => outSize.Set(0, 0, Width, Height);
    }

    public sealed class DisplayCutout : Java.Lang.Object
    {
        public int SafeInsetTop => 0;
        public int SafeInsetBottom => 0;
        public int SafeInsetLeft => 0;
        public int SafeInsetRight => 0;
    }

    public sealed class WindowInsets : Java.Lang.Object
    {
        public DisplayCutout DisplayCutout => null;
        public int SystemWindowInsetTop => 0;
        public int SystemWindowInsetBottom => 0;
        public int SystemWindowInsetLeft => 0;
        public int SystemWindowInsetRight => 0;
        public int StableInsetTop => 0;
        public int StableInsetBottom => 0;
        public bool IsVisible(int typeMask) => false;
        public WindowInsets ConsumeSystemWindowInsets() => this;
    }

    /// <summary>Property animations: end values are applied at once; start/end actions and the listener run on the main looper.</summary>
    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View _view;
        readonly List<Action<View>> _changes = new List<Action<View>>();
        Action _startAction, _endAction;
        Android.Animation.Animator.IAnimatorListener _listener;
        bool _scheduled;
        internal ViewPropertyAnimator(View view) { _view = view; }

        public long Duration { get; private set; } = 300;
        public long StartDelay { get; private set; }
        public Android.Animation.ITimeInterpolator Interpolator { get; private set; }

        ViewPropertyAnimator Add(Action<View> change) { _changes.Add(change); Schedule(); return this; }
        void Schedule()
        {
            if (_scheduled) return;
            _scheduled = true;
            AndroidHost.Post(Run, 0);
        }
        void Run()
        {
            _scheduled = false;
            var changes = _changes.ToList(); _changes.Clear();
            var start = _startAction; var end = _endAction; var listener = _listener;
            _startAction = null; _endAction = null;
            start?.Invoke();
            listener?.OnAnimationStart(null);
            foreach (var c in changes) c(_view);
            listener?.OnAnimationEnd(null);
            end?.Invoke();
        }

        public ViewPropertyAnimator Alpha(float value) => Add(v => v.Alpha = value);
        public ViewPropertyAnimator AlphaBy(float value) => Add(v => v.Alpha += value);
        public ViewPropertyAnimator TranslationX(float value) => Add(v => v.TranslationX = value);
        public ViewPropertyAnimator TranslationY(float value) => Add(v => v.TranslationY = value);
        public ViewPropertyAnimator TranslationXBy(float value) => Add(v => v.TranslationX += value);
        public ViewPropertyAnimator TranslationYBy(float value) => Add(v => v.TranslationY += value);
        public ViewPropertyAnimator TranslationZ(float value) => Add(v => v.TranslationZ = value);
        public ViewPropertyAnimator X(float value) => Add(v => v.SetX(value));
        public ViewPropertyAnimator Y(float value) => Add(v => v.SetY(value));
        public ViewPropertyAnimator ScaleX(float value) => Add(v => v.ScaleX = value);
        public ViewPropertyAnimator ScaleY(float value) => Add(v => v.ScaleY = value);
        public ViewPropertyAnimator Rotation(float value) => Add(v => v.Rotation = value);
        public ViewPropertyAnimator RotationBy(float value) => Add(v => v.Rotation += value);
        public ViewPropertyAnimator RotationX(float value) => Add(v => v.RotationX = value);
        public ViewPropertyAnimator RotationY(float value) => Add(v => v.RotationY = value);
        public ViewPropertyAnimator SetDuration(long duration) { Duration = duration; return this; }
        public ViewPropertyAnimator SetStartDelay(long startDelay) { StartDelay = startDelay; return this; }
        public ViewPropertyAnimator SetInterpolator(Android.Animation.ITimeInterpolator interpolator) { Interpolator = interpolator; return this; }
        public ViewPropertyAnimator SetListener(Android.Animation.Animator.IAnimatorListener listener) { _listener = listener; return this; }
        public ViewPropertyAnimator SetUpdateListener(Android.Animation.ValueAnimator.IAnimatorUpdateListener listener) => this;
        public ViewPropertyAnimator WithStartAction(Action runnable) { _startAction = runnable; Schedule(); return this; }
        public ViewPropertyAnimator WithEndAction(Action runnable) { _endAction = runnable; Schedule(); return this; }
        public ViewPropertyAnimator WithStartAction(Java.Lang.IRunnable runnable) => WithStartAction(runnable.Run);
        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable runnable) => WithEndAction(runnable.Run);
        public ViewPropertyAnimator WithLayer() => this;
        public void Start() => Schedule();
        public void Cancel() { _changes.Clear(); _startAction = null; _endAction = null; _listener?.OnAnimationCancel(null); }
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() : base(null) { }
        public ContextThemeWrapper(Context @base) : base(@base) { }
        public ContextThemeWrapper(Context @base, int themeResId) : base(@base) { ThemeResId = themeResId; }
        public ContextThemeWrapper(Context @base, Android.Content.Res.Resources.Theme theme) : base(@base) { }
        protected ContextThemeWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int ThemeResId { get; private set; }
        LayoutInflater _inflater;
        /// <summary>One inflater per themed context (activity), as Android caches it; factories set on it stay.</summary>
        internal LayoutInflater CachedInflater => _inflater ??= new LayoutInflater(this);
        public virtual void SetTheme(int resid) { ThemeResId = resid; Theme.ApplyStyle(resid, true); }
        internal override string ThemeStyleName() => ThemeResId != 0 ? AndroidHost.Resources.GetEntryName(ThemeResId) : BaseContext?.ThemeStyleName() ?? base.ThemeStyleName();
        public void ApplyOverrideConfiguration(Android.Content.Res.Configuration overrideConfiguration) { }
    }

    public class GestureDetector : Java.Lang.Object
    {
        readonly IOnGestureListener _listener;
        MotionEvent _down;
        public GestureDetector(Context context, IOnGestureListener listener) { _listener = listener; }
        public GestureDetector(IOnGestureListener listener) { _listener = listener; }
        public GestureDetector(Context context, IOnGestureListener listener, Android.OS.Handler handler) { _listener = listener; }
        public bool IsLongpressEnabled { get; set; } = true;
        public bool OnTouchEvent(MotionEvent ev)
        {
            switch (ev.Action)
            {
                case MotionEventActions.Down: _down = MotionEvent.Obtain(ev); return _listener.OnDown(ev);
                case MotionEventActions.Up:
                    if (_down != null)
                    {
                        float dx = ev.GetX() - _down.GetX(), dy = ev.GetY() - _down.GetY();
                        if (Math.Abs(dx) + Math.Abs(dy) < ViewConfiguration.TouchSlop) { (_listener as IOnDoubleTapListener)?.OnSingleTapConfirmed(ev); return _listener.OnSingleTapUp(ev); }
                        var dt = Math.Max(1, ev.EventTime - _down.DownTime);
                        return _listener.OnFling(_down, ev, dx * 1000f / dt, dy * 1000f / dt);
                    }
                    return false;
                case MotionEventActions.Move:
                    return _down != null && _listener.OnScroll(_down, ev, _down.GetX() - ev.GetX(), _down.GetY() - ev.GetY());
            }
            return false;
        }

        public interface IOnGestureListener
        {
            bool OnDown(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            void OnLongPress(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnShowPress(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }

        public interface IOnDoubleTapListener
        {
            bool OnDoubleTap(MotionEvent e);
            bool OnDoubleTapEvent(MotionEvent e);
            bool OnSingleTapConfirmed(MotionEvent e);
        }

        public interface IOnContextClickListener { bool OnContextClick(MotionEvent e); }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener, IOnDoubleTapListener, IOnContextClickListener
        {
            public SimpleOnGestureListener() { }
            protected SimpleOnGestureListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
            public virtual void OnLongPress(MotionEvent e) { }
            public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
            public virtual void OnShowPress(MotionEvent e) { }
            public virtual bool OnSingleTapUp(MotionEvent e) => false;
            public virtual bool OnDoubleTap(MotionEvent e) => false;
            public virtual bool OnDoubleTapEvent(MotionEvent e) => false;
            public virtual bool OnSingleTapConfirmed(MotionEvent e) => false;
            public virtual bool OnContextClick(MotionEvent e) => false;
        }
    }

    public class ViewConfiguration : Java.Lang.Object
    {
        internal const int TouchSlop = 8;
        public static ViewConfiguration Get(Context context) => new ViewConfiguration();
        public int ScaledTouchSlop => (int)(TouchSlop * AndroidHost.Density);
        public int ScaledMinimumFlingVelocity => (int)(50 * AndroidHost.Density);
        public int ScaledMaximumFlingVelocity => (int)(8000 * AndroidHost.Density);
        public int ScaledPagingTouchSlop => ScaledTouchSlop * 2;
        public static int LongPressTimeout => 400;
        public static int TapTimeout => 100;
        public static int DoubleTapTimeout => 300;
    }

    public abstract class OrientationEventListener : Java.Lang.Object
    {
        public const int OrientationUnknown = -1;
        protected OrientationEventListener(Context context) { }
        protected OrientationEventListener(Context context, Android.Hardware.SensorDelay rate) { }
        protected OrientationEventListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public bool Enabled { get; private set; }
        public void Enable() => Enabled = true;
        public void Disable() => Enabled = false;
        public bool CanDetectOrientation() => false;
        public abstract void OnOrientationChanged(int orientation);
    }

    public class Surface : Java.Lang.Object
    {
        public Surface(SurfaceTexture surfaceTexture) { }
        internal Surface(Android.Media.ImageReader reader) { Reader = reader; }
        /// <summary>The image reader this surface feeds (a camera capture aimed at it lands there), if any.</summary>
        internal Android.Media.ImageReader Reader { get; }
        public bool IsValid => true;
        public void Release() { }
    }

    public class TextureView : View
    {
        public TextureView(Context context) : base(context) { }
        public TextureView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextureView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        protected TextureView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        SurfaceTexture _surface;
        int _surfaceWidth, _surfaceHeight;
        public bool IsAvailable => _surface != null;
        public SurfaceTexture SurfaceTexture => _surface;
        public ISurfaceTextureListener SurfaceTextureListener { get; set; }

        /// <summary>As on a device when the view is drawn: once attached and laid out with a size, the surface becomes available (then follows size changes).</summary>
        internal override void LaidOut()
        {
            AndroidHost.Post(() =>
            {
                if (!IsAttachedToWindow || Width <= 0 || Height <= 0) return;
                if (_surface == null)
                {
                    _surface = new SurfaceTexture(0);
                    (_surfaceWidth, _surfaceHeight) = (Width, Height);
                    SurfaceTextureListener?.OnSurfaceTextureAvailable(_surface, Width, Height);
                }
                else if (_surfaceWidth != Width || _surfaceHeight != Height)
                {
                    (_surfaceWidth, _surfaceHeight) = (Width, Height);
                    SurfaceTextureListener?.OnSurfaceTextureSizeChanged(_surface, Width, Height);
                }
            });
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            if (_surface == null) return;
            var surface = _surface;
            _surface = null;
            if (SurfaceTextureListener?.OnSurfaceTextureDestroyed(surface) != false) surface.Release();
        }
        public void SetTransform(Matrix transform) { }
        public Bitmap GetBitmap(int width, int height) => Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);

        public interface ISurfaceTextureListener
        {
            void OnSurfaceTextureAvailable(SurfaceTexture surface, int width, int height);
            bool OnSurfaceTextureDestroyed(SurfaceTexture surface);
            void OnSurfaceTextureSizeChanged(SurfaceTexture surface, int width, int height);
            void OnSurfaceTextureUpdated(SurfaceTexture surface);
        }
    }

    public class SurfaceView : View
    {
        public SurfaceView(Context context) : base(context) { }
        public SurfaceView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SurfaceView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context) { }
        public void Inflate(int menuRes, IMenu menu) { }
    }

}

namespace Android.Hardware
{
    public enum SensorDelay { Fastest = 0, Game = 1, Ui = 2, Normal = 3 }
}

namespace Android.Views.InputMethods
{
    [Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
    [Flags] public enum ShowFlags { Implicit = 1, Forced = 2 }
    [Flags]
    public enum ImeAction
    {
        Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7, ImeMaskAction = 255,
        ImeFlagNoExtractUi = 268435456, ImeFlagNoFullscreen = 33554432, ImeNull = 0, ImeFlagNoEnterAction = 1073741824,
    }

    /// <summary>The soft keyboard: remembers whether it was asked to show, and for which view.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool IsKeyboardShown => AndroidHost.KeyboardShown;
        public View ServedView { get; private set; }
        public bool IsActive => IsKeyboardShown;
        public bool IsActiveFor(View view) => IsKeyboardShown && ServedView == view;
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) { var was = IsKeyboardShown; AndroidHost.KeyboardShown = false; ServedView = null; return was; }
        public bool HideSoftInputFromWindow(IBinder windowToken, int flags) => HideSoftInputFromWindow(windowToken, (HideSoftInputFlags)flags);
        public bool ShowSoftInput(View view, ShowFlags flags) { AndroidHost.KeyboardShown = true; ServedView = view; return true; }
        public bool ShowSoftInput(View view, int flags) => ShowSoftInput(view, (ShowFlags)flags);
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => AndroidHost.KeyboardShown = !AndroidHost.KeyboardShown;
        public void ToggleSoftInput(int showFlags, int hideFlags) => AndroidHost.KeyboardShown = !AndroidHost.KeyboardShown;
        public void RestartInput(View view) { }
        public bool IsAcceptingText => IsKeyboardShown;
    }

    public class EditorInfo : Java.Lang.Object
    {
        public ImeAction ImeOptions { get; set; }
        public Android.Text.InputTypes InputType { get; set; }
    }

    public interface IInputConnection { }
}
