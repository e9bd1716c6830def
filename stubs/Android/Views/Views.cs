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

        public bool IsAlive { get; private set; } = true;
        EventHandler _globalLayoutEv, _drawEv, _scrollEv;
        EventHandler<PreDrawEventArgs> _preDrawEv;
        public event EventHandler GlobalLayout { add => _globalLayoutEv += value; remove => _globalLayoutEv -= value; }
        public event EventHandler Draw { add => _drawEv += value; remove => _drawEv -= value; }
        public event EventHandler ScrollChanged { add => _scrollEv += value; remove => _scrollEv -= value; }

        /// <summary>Takes over the listeners of a detached subtree's observer when the subtree is attached (as Android does).</summary>
        internal void Merge(ViewTreeObserver other)
        {
            if (other == null || other == this) return;
            _globalLayout.AddRange(other._globalLayout); _preDraw.AddRange(other._preDraw);
            _globalLayoutEv += other._globalLayoutEv; _preDrawEv += other._preDrawEv; _drawEv += other._drawEv; _scrollEv += other._scrollEv;
            other._globalLayout.Clear(); other._preDraw.Clear();
            other._globalLayoutEv = null; other._preDrawEv = null; other._drawEv = null; other._scrollEv = null;
            other.IsAlive = false;
        }

        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => _globalLayout.Add(listener);
        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener victim) => _globalLayout.Remove(victim);

        internal void DispatchGlobalLayout()
        {
            foreach (var l in _globalLayout.ToList()) l.OnGlobalLayout();
            _globalLayoutEv?.Invoke(this, EventArgs.Empty);
        }
        internal void DispatchPreDraw()
        {
            // Listener return values are ignored and PreDraw always reports Handled true, so a
            // draw is never cancelled; on Android a false from any pre-draw listener cancels that
            // draw.
            foreach (var l in _preDraw.ToList()) l.OnPreDraw();
            _preDrawEv?.Invoke(this, new PreDrawEventArgs(true));
            _drawEv?.Invoke(this, EventArgs.Empty);
        }

        public interface IOnGlobalLayoutListener { void OnGlobalLayout(); }
        public interface IOnPreDrawListener { bool OnPreDraw(); }

        public class PreDrawEventArgs : EventArgs { public PreDrawEventArgs(bool handled) { Handled = handled; } public bool Handled { get; set; } }
    }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, HoverMove = 7, Scroll = 8, HoverEnter = 9, HoverExit = 10, Mask = 255 }

    public class InputEvent : Java.Lang.Object { }

    public sealed class MotionEvent : InputEvent
    {
        float _x, _y;
        MotionEvent() { }
        public MotionEventActions Action { get; private set; }
        public long DownTime { get; private set; }
        public long EventTime { get; private set; }
        public int MetaState { get; private set; }
        public float GetX() => _x;
        public float GetY() => _y;
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) =>
            new MotionEvent { DownTime = downTime, EventTime = eventTime, Action = action, _x = x, _y = y, MetaState = metaState };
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
        public WindowManagerFlags Flags { get; set; }
        public GravityFlags Gravity { get; set; }
        public float Alpha { get; set; } = 1f;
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
        public View CurrentFocus => DecorView.FindFocus();
        public IWindowManager WindowManager => new WindowManagerImpl();
        public Drawable Background { get; private set; }
        public void AddFlags(WindowManagerFlags flags) { Attributes.Flags |= flags; }
        public void ClearFlags(WindowManagerFlags flags) { Attributes.Flags &= ~flags; }
        public void SetStatusBarColor(Color color) => StatusBarColor = color;
        public void SetBackgroundDrawable(Drawable drawable) => Background = drawable;
        public void SetLayout(int width, int height) { Attributes.Width = width; Attributes.Height = height; }
    }

    /// <summary>The window's root, a frame layout as on Android: holds the content frame (android.R.id.content).</summary>
    internal sealed class DecorView : Android.Widget.FrameLayout
    {
        internal DecorView(Context context) : base(context)
        {
            LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            var content = new Android.Widget.FrameLayout(context) { Id = Android.Resource.Id.Content };
            AddView(content, new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent));
        }
        internal ViewGroup Content => (ViewGroup)GetChildAt(0);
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
        /// <summary>
        /// Only dispatches detach here, and nothing is removed; Android's window manager removes
        /// the view's window.
        /// </summary>
        public void RemoveView(View view) => view.DispatchDetached();
    }

    public class Display : Java.Lang.Object
    {
        /// <summary>
        /// Rotation is fixed at Rotation0 here; Android reports the display's current rotation.
        /// </summary>
        public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;
        public int Width => AndroidHost.ScreenWidthPixels;
        public int Height => AndroidHost.ScreenHeightPixels;
        public void GetMetrics(DisplayMetrics outMetrics) => outMetrics.SetTo(DisplayMetrics.Current());
    }

    public sealed class DisplayCutout : Java.Lang.Object
    {
        public int SafeInsetTop => 0;
    }

    public sealed class WindowInsets : Java.Lang.Object
    {
        /// <summary>
        /// Always null here, which Android gives only for insets with no display cutout.
        /// </summary>
        public DisplayCutout DisplayCutout => null;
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
            // Listeners receive null as the animator here, where Android passes the running
            // animator. Duration and Interpolator are never read, so the property changes land in
            // one step.
            listener?.OnAnimationStart(null);
            foreach (var c in changes) c(_view);
            listener?.OnAnimationEnd(null);
            end?.Invoke();
        }

        public ViewPropertyAnimator Alpha(float value) => Add(v => v.Alpha = value);
        public ViewPropertyAnimator TranslationX(float value) => Add(v => v.TranslationX = value);
        public ViewPropertyAnimator TranslationY(float value) => Add(v => v.TranslationY = value);
        public ViewPropertyAnimator SetDuration(long duration) { Duration = duration; return this; }
        public ViewPropertyAnimator SetInterpolator(Android.Animation.ITimeInterpolator interpolator) { Interpolator = interpolator; return this; }
        public ViewPropertyAnimator WithStartAction(Action runnable) { _startAction = runnable; Schedule(); return this; }
        public ViewPropertyAnimator WithEndAction(Action runnable) { _endAction = runnable; Schedule(); return this; }
        public void Start() => Schedule();
        public void Cancel() { _changes.Clear(); _startAction = null; _endAction = null; _listener?.OnAnimationCancel(null); }
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() : base(null) { }
        public ContextThemeWrapper(Context @base) : base(@base) { }
        public ContextThemeWrapper(Context @base, int themeResId) : base(@base) { ThemeResId = themeResId; }
        protected ContextThemeWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int ThemeResId { get; private set; }
        LayoutInflater _inflater;
        /// <summary>One inflater per themed context (activity), as Android caches it; factories set on it stay.</summary>
        internal LayoutInflater CachedInflater => _inflater ??= new LayoutInflater(this);
        internal override string ThemeStyleName() => ThemeResId != 0 ? AndroidHost.Resources.GetEntryName(ThemeResId) : BaseContext?.ThemeStyleName() ?? base.ThemeStyleName();
    }

    public class GestureDetector : Java.Lang.Object
    {
        readonly IOnGestureListener _listener;
        MotionEvent _down;
        public GestureDetector(Context context, IOnGestureListener listener) { _listener = listener; }
        public bool OnTouchEvent(MotionEvent ev)
        {
            switch (ev.Action)
            {
                case MotionEventActions.Down: _down = MotionEvent.Obtain(ev); return _listener.OnDown(ev);
                case MotionEventActions.Up:
                    if (_down != null)
                    {
                        float dx = ev.GetX() - _down.GetX(), dy = ev.GetY() - _down.GetY();
                        // A tap within the slop fires OnSingleTapConfirmed at once on Up here,
                        // without Android's wait to rule out a double tap. Any larger movement
                        // counts as a fling with no minimum velocity check, unlike Android.
                        // Example: a Down at (0,0) and an Up at (3,4) give 3+4=7, which is under
                        // 8, so it is a tap.
                        if (Math.Abs(dx) + Math.Abs(dy) < ViewConfiguration.TouchSlop) { (_listener as IOnDoubleTapListener)?.OnSingleTapConfirmed(ev); return _listener.OnSingleTapUp(ev); }
                        var dt = Math.Max(1, ev.EventTime - _down.DownTime);
                        return _listener.OnFling(_down, ev, dx * 1000f / dt, dy * 1000f / dt);
                    }
                    return false;
                case MotionEventActions.Move:
                    // Move reports the distance from the Down point and fires even within the
                    // touch slop. Android starts scrolling only once the slop is passed and
                    // reports the distance since the previous scroll callback.
                    return _down != null && _listener.OnScroll(_down, ev, _down.GetX() - ev.GetX(), _down.GetY() - ev.GetY());
            }
            return false;
        }

        public interface IOnGestureListener
        {
            bool OnDown(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            bool OnSingleTapUp(MotionEvent e);
        }

        public interface IOnDoubleTapListener
        {
            bool OnSingleTapConfirmed(MotionEvent e);
        }

        public interface IOnContextClickListener { }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener, IOnDoubleTapListener, IOnContextClickListener
        {
            public SimpleOnGestureListener() { }
            protected SimpleOnGestureListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
            public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
            public virtual bool OnSingleTapUp(MotionEvent e) => false;
            public virtual bool OnSingleTapConfirmed(MotionEvent e) => false;
        }
    }

    public class ViewConfiguration : Java.Lang.Object
    {
        internal const int TouchSlop = 8;
        public static ViewConfiguration Get(Context context) => new ViewConfiguration();
        public int ScaledTouchSlop => (int)(TouchSlop * AndroidHost.Density);
    }

    public abstract class OrientationEventListener : Java.Lang.Object
    {
        protected OrientationEventListener(Context context) { }
        public bool Enabled { get; private set; }
        public void Enable() => Enabled = true;
        public void Disable() => Enabled = false;
        public abstract void OnOrientationChanged(int orientation);
    }

    public class Surface : Java.Lang.Object
    {
        /// <summary>
        /// The surface texture argument is ignored here, and Release does nothing, unlike Android's
        /// Surface.
        /// </summary>
        public Surface(SurfaceTexture surfaceTexture) { }
        internal Surface(Android.Media.ImageReader reader) { Reader = reader; }
        /// <summary>The image reader this surface feeds (a camera capture aimed at it lands there), if any.</summary>
        internal Android.Media.ImageReader Reader { get; }
        public void Release() { }
    }

    public class TextureView : View
    {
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
        /// <summary>
        /// Does nothing here; on Android the matrix transforms the displayed content.
        /// </summary>
        public void SetTransform(Matrix transform) { }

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
    }

}

namespace Android.Hardware
{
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
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) { var was = IsKeyboardShown; AndroidHost.KeyboardShown = false; ServedView = null; return was; }
        public bool HideSoftInputFromWindow(IBinder windowToken, int flags) => HideSoftInputFromWindow(windowToken, (HideSoftInputFlags)flags);
        /// <summary>
        /// Shows the keyboard whatever the view's focus and always returns true; Android can refuse
        /// and return false.
        /// </summary>
        public bool ShowSoftInput(View view, ShowFlags flags) { AndroidHost.KeyboardShown = true; ServedView = view; return true; }
    }
}
