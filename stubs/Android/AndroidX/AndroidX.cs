// Stands in for the smaller AndroidX libraries: Core (ContextCompat, ViewCompat, WindowInsetsCompat, DrawableCompat,
// ColorUtils, NestedScrollView, NotificationManagerCompat, FileProvider), AppCompat widgets, CardView,
// CoordinatorLayout, DrawerLayout, SwipeRefreshLayout, Transitions, LocalBroadcastManager (in-process broadcasts),
// Work (a WorkManager that keeps enqueued requests; a test can run a worker), Biometric (no sensor).
using System;
using Android;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => (context ?? AndroidHost.Application)?.Resources.GetColor(id) ?? Android.Content.Res.Resources.System.GetColor(id);
        public static Drawable GetDrawable(Context context, int id) => (context?.Resources ?? Android.Content.Res.Resources.System).GetDrawable(id);
        public static ColorStateList GetColorStateList(Context context, int id) => (context?.Resources ?? Android.Content.Res.Resources.System).GetColorStateList(id);
        public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;
        public static void StartActivity(Context context, Intent intent, Bundle options) => context.StartActivity(intent);
        public static Java.IO.File[] GetExternalFilesDirs(Context context, string type) => new[] { context.GetExternalFilesDir(type) };
        public static Java.Lang.Object GetSystemService(Context context, Java.Lang.Class serviceClass) => context.GetSystemService(serviceClass);
        public static void StartForegroundService(Context context, Intent intent) => context.StartService(intent);
    }

    public class FileProvider : ContentProvider
    {
        public override bool OnCreate() => true;
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) => Android.Net.Uri.Parse("content://" + authority + "/files" + file.AbsolutePath);
    }
}

namespace AndroidX.Core.Content.Resources
{
    public static class ResourcesCompat
    {
        public static Typeface GetFont(Context context, int id) => Typeface.Default;
        public static int GetColor(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => res.GetColor(id, theme);
        public static Drawable GetDrawable(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => res.GetDrawable(id, theme);
    }
}

namespace AndroidX.Core.App
{
    public sealed class NotificationManagerCompat : Java.Lang.Object
    {
        NotificationManagerCompat() { }
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();
        public bool AreNotificationsEnabled() => true;
        public void Cancel(int id) { }
        public void CancelAll() { }
        public void Notify(int id, Android.App.Notification notification) { }
    }

}

namespace AndroidX.Core.Graphics
{
    public sealed class Insets : Java.Lang.Object
    {
        public static readonly Insets None = new Insets(0, 0, 0, 0);
        Insets(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
        public static Insets Of(int left, int top, int right, int bottom) => new Insets(left, top, right, bottom);
    }

    public enum BlendModeCompat { Clear, Src, Dst, SrcOver, DstOver, SrcIn, DstIn, SrcOut, DstOut, SrcAtop, DstAtop, Xor, Plus, Modulate, Screen, Overlay, Darken, Lighten, Multiply }

    public static class BlendModeColorFilterCompat
    {
        /// <summary>A colour filter of the colour and mode (kept by the view/drawable it is set on).</summary>
        public static ColorFilter CreateBlendModeColorFilterCompat(int color, BlendModeCompat blendModeCompat) =>
            new PorterDuffColorFilter(new Color(color), blendModeCompat switch
            {
                BlendModeCompat.Clear => PorterDuff.Mode.Clear, BlendModeCompat.Src => PorterDuff.Mode.Src, BlendModeCompat.Dst => PorterDuff.Mode.Dst,
                BlendModeCompat.SrcOver => PorterDuff.Mode.SrcOver, BlendModeCompat.DstIn => PorterDuff.Mode.DstIn, BlendModeCompat.DstOut => PorterDuff.Mode.DstOut,
                BlendModeCompat.SrcAtop => PorterDuff.Mode.SrcAtop, BlendModeCompat.Multiply => PorterDuff.Mode.Multiply, BlendModeCompat.Screen => PorterDuff.Mode.Screen,
                BlendModeCompat.Xor => PorterDuff.Mode.Xor, _ => PorterDuff.Mode.SrcIn,
            });
    }

    public static class ColorUtils
    {
        public static int SetAlphaComponent(int color, int alpha) => (color & 0x00FFFFFF) | (alpha << 24);
        public static double CalculateLuminance(int color)
        {
            double C(int v) { var c = v / 255.0; return c <= 0.03928 ? c / 12.92 : Math.Pow((c + 0.055) / 1.055, 2.4); }
            return 0.2126 * C((color >> 16) & 0xFF) + 0.7152 * C((color >> 8) & 0xFF) + 0.0722 * C(color & 0xFF);
        }
        public static int BlendARGB(int color1, int color2, float ratio)
        {
            int L(int s) => (int)(((color1 >> s) & 0xFF) * (1 - ratio) + ((color2 >> s) & 0xFF) * ratio) & 0xFF;
            return (L(24) << 24) | (L(16) << 16) | (L(8) << 8) | L(0);
        }
    }
}

namespace AndroidX.Core.Graphics.Drawable
{
    public static class DrawableCompat
    {
        public static Android.Graphics.Drawables.Drawable Wrap(Android.Graphics.Drawables.Drawable drawable) => drawable;
        public static Android.Graphics.Drawables.Drawable Unwrap(Android.Graphics.Drawables.Drawable drawable) => drawable;
        public static void SetTint(Android.Graphics.Drawables.Drawable drawable, int tint) => drawable?.SetTint(tint);
        public static void SetTintList(Android.Graphics.Drawables.Drawable drawable, ColorStateList tint) => drawable?.SetTintList(tint);
        public static void SetTintMode(Android.Graphics.Drawables.Drawable drawable, PorterDuff.Mode mode) => drawable?.SetTintMode(mode);
    }
}

namespace AndroidX.Core.View
{
    public interface IOnApplyWindowInsetsListener { WindowInsetsCompat OnApplyWindowInsets(Android.Views.View v, WindowInsetsCompat insets); }
    public interface IViewPropertyAnimatorListener { void OnAnimationCancel(Android.Views.View view); void OnAnimationEnd(Android.Views.View view); void OnAnimationStart(Android.Views.View view); }

    public sealed class WindowInsetsCompat : Java.Lang.Object
    {
        public static readonly WindowInsetsCompat Consumed = new WindowInsetsCompat();
        readonly HashSet<int> _visible = new HashSet<int> { Type.StatusBars(), Type.NavigationBars() };
        public AndroidX.Core.Graphics.Insets GetInsets(int typeMask) => AndroidX.Core.Graphics.Insets.None;
        public AndroidX.Core.Graphics.Insets GetInsetsIgnoringVisibility(int typeMask) => AndroidX.Core.Graphics.Insets.None;
        public bool IsVisible(int typeMask) => typeMask == Type.Ime() ? AndroidHost.KeyboardShown : _visible.Contains(typeMask);
        public int SystemWindowInsetTop => 0;
        public int SystemWindowInsetBottom => 0;
        public Android.Views.WindowInsets ToWindowInsets() => new Android.Views.WindowInsets();
        public static WindowInsetsCompat ToWindowInsetsCompat(Android.Views.WindowInsets insets) => new WindowInsetsCompat();

        public static class Type
        {
            public static int StatusBars() => 1;
            public static int NavigationBars() => 2;
            public static int CaptionBar() => 4;
            public static int Ime() => 8;
            public static int SystemGestures() => 16;
            public static int DisplayCutout() => 128;
            public static int SystemBars() => 7;
        }
    }

    public class WindowInsetsControllerCompat : Java.Lang.Object
    {
        public WindowInsetsControllerCompat(Android.Views.Window window, Android.Views.View view) { }
        public bool AppearanceLightStatusBars { get; set; }
        public bool AppearanceLightNavigationBars { get; set; }
        public int SystemBarsBehavior { get; set; }
        public void Hide(int types) { if (types == WindowInsetsCompat.Type.Ime()) AndroidHost.KeyboardShown = false; }
        public void Show(int types) { if (types == WindowInsetsCompat.Type.Ime()) AndroidHost.KeyboardShown = true; }
    }

    public static class WindowCompat
    {
        public static void SetDecorFitsSystemWindows(Android.Views.Window window, bool decorFitsSystemWindows) { }
        public static WindowInsetsControllerCompat GetInsetsController(Android.Views.Window window, Android.Views.View view) => new WindowInsetsControllerCompat(window, view);
    }

    public sealed class ViewPropertyAnimatorCompat : Java.Lang.Object
    {
        readonly Android.Views.View _view;
        readonly ViewPropertyAnimator _inner;
        IViewPropertyAnimatorListener _listener;
        internal ViewPropertyAnimatorCompat(Android.Views.View view) { _view = view; _inner = view.Animate(); }
        public ViewPropertyAnimatorCompat Alpha(float value) { _inner.Alpha(value); return this; }
        public ViewPropertyAnimatorCompat TranslationX(float value) { _inner.TranslationX(value); return this; }
        public ViewPropertyAnimatorCompat TranslationY(float value) { _inner.TranslationY(value); return this; }
        public ViewPropertyAnimatorCompat ScaleX(float value) { _inner.ScaleX(value); return this; }
        public ViewPropertyAnimatorCompat ScaleY(float value) { _inner.ScaleY(value); return this; }
        public ViewPropertyAnimatorCompat Rotation(float value) { _inner.Rotation(value); return this; }
        public ViewPropertyAnimatorCompat SetDuration(long value) { _inner.SetDuration(value); return this; }
        public ViewPropertyAnimatorCompat SetStartDelay(long value) { _inner.SetStartDelay(value); return this; }
        public ViewPropertyAnimatorCompat SetInterpolator(Android.Views.Animations.IInterpolator value) { _inner.SetInterpolator(value); return this; }
        public ViewPropertyAnimatorCompat SetListener(IViewPropertyAnimatorListener listener)
        {
            _listener = listener;
            _inner.WithStartAction(() => _listener?.OnAnimationStart(_view)).WithEndAction(() => _listener?.OnAnimationEnd(_view));
            return this;
        }
        public ViewPropertyAnimatorCompat WithEndAction(Action runnable) { _inner.WithEndAction(runnable); return this; }
        public ViewPropertyAnimatorCompat WithStartAction(Action runnable) { _inner.WithStartAction(runnable); return this; }
        public void Start() => _inner.Start();
        public void Cancel() { _inner.Cancel(); _listener?.OnAnimationCancel(_view); }
    }

    public static class ViewCompat
    {
        public const string AutofillHintPassword = "password";
        public const string AutofillHintUsername = "username";
        public const string AutofillHintEmailAddress = "emailAddress";
        public const int ImportantForAccessibilityYes = 1;
        public const int ImportantForAccessibilityNo = 2;
        static readonly Dictionary<Android.Views.View, IOnApplyWindowInsetsListener> _insetListeners = new Dictionary<Android.Views.View, IOnApplyWindowInsetsListener>();

        public static ViewPropertyAnimatorCompat Animate(Android.Views.View view) => new ViewPropertyAnimatorCompat(view);
        public static float GetAlpha(Android.Views.View view) => view.Alpha;
        public static void SetAlpha(Android.Views.View view, float value) => view.Alpha = value;
        public static float GetTranslationX(Android.Views.View view) => view.TranslationX;
        public static float GetTranslationY(Android.Views.View view) => view.TranslationY;
        public static void SetTranslationX(Android.Views.View view, float value) => view.TranslationX = value;
        public static void SetTranslationY(Android.Views.View view, float value) => view.TranslationY = value;
        public static void SetElevation(Android.Views.View view, float elevation) => view.Elevation = elevation;
        public static float GetElevation(Android.Views.View view) => view.Elevation;
        public static void SetBackgroundTintList(Android.Views.View view, ColorStateList tintList) => view.BackgroundTintList = tintList;
        public static void SetImportantForAccessibility(Android.Views.View view, int mode) => view.ImportantForAccessibility = (ImportantForAccessibility)mode;
        public static bool IsAttachedToWindow(Android.Views.View view) => view.IsAttachedToWindow;
        public static bool IsLaidOut(Android.Views.View view) => view.IsLaidOut;
        public static int GenerateViewId() => Android.Views.View.GenerateViewId();
        public static WindowInsetsCompat GetRootWindowInsets(Android.Views.View view) => view.IsAttachedToWindow ? new WindowInsetsCompat() : null;
        public static void PostOnAnimation(Android.Views.View view, Java.Lang.IRunnable action) => view.PostOnAnimation(action);
        public static void PostOnAnimation(Android.Views.View view, Action action) => view.PostOnAnimation(action);
        public static void PostOnAnimationDelayed(Android.Views.View view, Java.Lang.IRunnable action, long delayMillis) => view.PostOnAnimationDelayed(action, delayMillis);
        public static void PostOnAnimationDelayed(Android.Views.View view, Action action, long delayMillis) => view.PostDelayed(action, delayMillis);
        public static void SetOnApplyWindowInsetsListener(Android.Views.View view, IOnApplyWindowInsetsListener listener)
        {
            if (listener == null) { _insetListeners.Remove(view); return; }
            _insetListeners[view] = listener;
            view.Post(() => listener.OnApplyWindowInsets(view, new WindowInsetsCompat()));
        }
        /// <summary>Re-applies window insets to the listeners (e.g. after the keyboard state changed).</summary>
        public static void DispatchApplyWindowInsets(Android.Views.View view, WindowInsetsCompat insets) { if (_insetListeners.TryGetValue(view, out var l)) l.OnApplyWindowInsets(view, insets); }
        internal static void DispatchAll() { foreach (var kv in _insetListeners.ToList()) kv.Value.OnApplyWindowInsets(kv.Key, new WindowInsetsCompat()); }
        public static void RequestApplyInsets(Android.Views.View view) { if (_insetListeners.TryGetValue(view, out var l)) view.Post(() => l.OnApplyWindowInsets(view, new WindowInsetsCompat())); }
        public static void SetAccessibilityDelegate(Android.Views.View v, AccessibilityDelegateCompat d) { }
        public static void SetNestedScrollingEnabled(Android.Views.View view, bool enabled) => view.NestedScrollingEnabled = enabled;
        public static void SetLayoutDirection(Android.Views.View view, int layoutDirection) { }
    }

    public class AccessibilityDelegateCompat : Java.Lang.Object { }

}

namespace AndroidX.Core.Widget
{
    public static class CompoundButtonCompat
    {
        public static void SetButtonTintList(CompoundButton button, ColorStateList tint) => button.ButtonTintList = tint;
        public static ColorStateList GetButtonTintList(CompoundButton button) => button.ButtonTintList;
    }

    public class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context) : base(context) { }
        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public NestedScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected NestedScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public bool FillViewport { get; set; }
        public bool SmoothScrollingEnabled { get; set; } = true;
        public bool FullScroll(FocusSearchDirection direction) { ScrollTo(0, direction == FocusSearchDirection.Down ? Math.Max(0, (GetChildAt(0)?.Height ?? 0) - Height) : 0); return true; }
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
        public void SmoothScrollBy(int dx, int dy) => ScrollBy(dx, dy);
        public override void ScrollTo(int x, int y) { int ox = ScrollX, oy = ScrollY; base.ScrollTo(x, y); if (ox != x || oy != y) { OnScrollChanged(x, y, ox, oy); _listener?.OnScrollChange(this, x, y, ox, oy); } }
        public override bool CanScrollVertically(int direction) => direction < 0 ? ScrollY > 0 : (GetChildAt(0)?.Height ?? 0) > Height + ScrollY;
        IOnScrollChangeListener _listener;
        public void SetOnScrollChangeListener(IOnScrollChangeListener listener) => _listener = listener;
        public new interface IOnScrollChangeListener { void OnScrollChange(NestedScrollView v, int scrollX, int scrollY, int oldScrollX, int oldScrollY); }
    }
}

namespace AndroidX.AppCompat.Content.Res
{
    public static class AppCompatResources
    {
        public static Drawable GetDrawable(Context context, int resId) => context.Resources.GetDrawable(resId);
        public static ColorStateList GetColorStateList(Context context, int resId) => context.Resources.GetColorStateList(resId);
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class AppCompatTextView : TextView
    {
        public AppCompatTextView(Context context) : base(context) { }
        public AppCompatTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AppCompatTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public void SetAutoSizeTextTypeWithDefaults(int autoSizeTextType) { }
        public void SetAutoSizeTextTypeUniformWithConfiguration(int min, int max, int step, int unit) { }
    }

    public class AppCompatButton : Button
    {
        public AppCompatButton(Context context) : base(context) { }
        public AppCompatButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AppCompatButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public ColorStateList SupportBackgroundTintList { get; set; }
    }

    public class AppCompatEditText : EditText
    {
        public AppCompatEditText(Context context) : base(context) { }
        public AppCompatEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AppCompatEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public ColorStateList SupportBackgroundTintList { get; set; }
    }

    public class AppCompatCheckBox : CheckBox
    {
        public AppCompatCheckBox(Context context) : base(context) { }
        public AppCompatCheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatCheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AppCompatCheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public ColorStateList SupportButtonTintList { get => ButtonTintList; set => ButtonTintList = value; }
    }

    public class AppCompatRadioButton : RadioButton
    {
        public AppCompatRadioButton(Context context) : base(context) { }
        public AppCompatRadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatRadioButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AppCompatRadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public ColorStateList SupportButtonTintList { get => ButtonTintList; set => ButtonTintList = value; }
    }

    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context) : base(context) { }
        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public SwitchCompat(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected SwitchCompat(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public ColorStateList ThumbTintList { get; set; }
        public ColorStateList TrackTintList { get; set; }
        public string TextOn { get; set; }
        public string TextOff { get; set; }
        public bool ShowText { get; set; }
    }

    public class AppCompatSeekBar : SeekBar
    {
        public AppCompatSeekBar(Context context) : base(context) { }
        public AppCompatSeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatSeekBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AppCompatSeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatImageView : ImageView
    {
        public AppCompatImageView(Context context) : base(context) { }
        public AppCompatImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AppCompatImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public ColorStateList SupportImageTintList { get => ImageTintList; set => ImageTintList = value; }
    }

    public class AppCompatImageButton : ImageButton
    {
        public AppCompatImageButton(Context context) : base(context) { }
        public AppCompatImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AppCompatImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatSpinner : Spinner
    {
        public AppCompatSpinner(Context context) : base(context) { }
        public AppCompatSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatSpinner(Context context, int mode) : base(context, null, 0, (SpinnerMode)mode) { }
        public AppCompatSpinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public AppCompatSpinner(Context context, IAttributeSet attrs, int defStyleAttr, int mode) : base(context, attrs, defStyleAttr, (SpinnerMode)mode) { }
        public AppCompatSpinner(Context context, IAttributeSet attrs, int defStyleAttr, int mode, Android.Content.Res.Resources.Theme popupTheme) : base(context, attrs, defStyleAttr, (SpinnerMode)mode) { }
        protected AppCompatSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public ColorStateList SupportBackgroundTintList { get; set; }
    }

    public class LinearLayoutCompat : ViewGroup
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;
        public LinearLayoutCompat(Context context) : base(context) { }
        public LinearLayoutCompat(Context context, IAttributeSet attrs) : base(context, attrs) { if (ViewGroup.LayoutParams.Attr(attrs, "orientation") == "vertical") Orientation = Vertical; }
        public LinearLayoutCompat(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected LinearLayoutCompat(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int Orientation { get; set; }
        public int Gravity { get; set; }
        internal override bool StacksChildren => true;
        internal override bool StacksHorizontally => Orientation == Horizontal;
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutChildrenPlain();
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => p is MarginLayoutParams m ? new LayoutParams(m) : new LayoutParams(p);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public LayoutParams(ViewGroup.LayoutParams p) : base(p) { }
            public LayoutParams(MarginLayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
            protected LayoutParams(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public float Weight { get; set; }
            public int Gravity { get; set; } = -1;
        }
    }

    public class ListPopupWindow : Android.Widget.ListPopupWindow
    {
        public ListPopupWindow(Context context) : base(context) { }
        public ListPopupWindow(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Toolbar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected Toolbar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public Drawable NavigationIcon { get; set; }
        public event EventHandler<NavigationOnClickEventArgs> NavigationClick;
        public void PerformNavigationClick() => NavigationClick?.Invoke(this, new NavigationOnClickEventArgs(this));
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutChildrenPlain();
        public class NavigationOnClickEventArgs : EventArgs { public NavigationOnClickEventArgs(View v) { View = v; } public View View { get; } }
    }

    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context) { }
        public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CardView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected CardView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

namespace AndroidX.CardView.Widget
{
    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context) { }
        public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CardView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected CardView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public float Radius { get; set; }
        public float CardElevation { get; set; }
        public float MaxCardElevation { get; set; }
        public bool UseCompatPadding { get; set; }
        public bool PreventCornerOverlap { get; set; }
        public ColorStateList CardBackgroundColor { get; private set; }
        public void SetCardBackgroundColor(Color color) => CardBackgroundColor = ColorStateList.ValueOf(color);
        public void SetCardBackgroundColor(ColorStateList color) => CardBackgroundColor = color;
        public void SetContentPadding(int left, int top, int right, int bottom) => SetPadding(left, top, right, bottom);
    }
}

namespace AndroidX.CoordinatorLayout.Widget
{
    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context) : base(context) { }
        public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CoordinatorLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected CoordinatorLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutChildrenPlain();
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
            public LayoutParams(ViewGroup.LayoutParams p) : base(p) { }
            public int Gravity { get; set; }
            public Behavior Behavior { get; set; }
        }
        public abstract class Behavior : Java.Lang.Object { }
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context) { }
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public DrawerLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected DrawerLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        readonly HashSet<int> _open = new HashSet<int>();
        public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;
        public event EventHandler<DrawerClosedEventArgs> DrawerClosed;
        public void OpenDrawer(int gravity) { _open.Add(gravity); DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs(this)); }
        public void OpenDrawer(View drawerView) => OpenDrawer((int)GravityFlags.Start);
        public void CloseDrawer(int gravity) { if (_open.Remove(gravity)) DrawerClosed?.Invoke(this, new DrawerClosedEventArgs(this)); }
        public void CloseDrawer(View drawerView) => CloseDrawer((int)GravityFlags.Start);
        public void CloseDrawers() { foreach (var g in _open.ToList()) CloseDrawer(g); }
        public bool IsDrawerOpen(int drawerGravity) => _open.Contains(drawerGravity);
        public bool IsDrawerOpen(View drawer) => _open.Count > 0;
        public void SetDrawerLockMode(int lockMode) { }
        public void AddDrawerListener(IDrawerListener listener) { }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutChildrenPlain();
        public interface IDrawerListener { }
        public class DrawerOpenedEventArgs : EventArgs { public DrawerOpenedEventArgs(View v) { DrawerView = v; } public View DrawerView { get; } }
        public class DrawerClosedEventArgs : EventArgs { public DrawerClosedEventArgs(View v) { DrawerView = v; } public View DrawerView { get; } }
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        bool _refreshing;
        IOnRefreshListener _listener;
        public SwipeRefreshLayout(Context context) : base(context) { }
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public event EventHandler Refresh;
        public bool Refreshing { get => _refreshing; set => _refreshing = value; }
        public void SetOnRefreshListener(IOnRefreshListener listener) => _listener = listener;
        public void SetColorSchemeColors(params int[] colors) { }
        public void SetColorSchemeResources(params int[] colorResIds) { }
        public void SetProgressBackgroundColorSchemeColor(int color) { }
        public void SetProgressViewOffset(bool scale, int start, int end) { }
        public void SetDistanceToTriggerSync(int distance) { }
        public virtual bool CanChildScrollUp() => GetChildAt(0)?.CanScrollVertically(-1) == true;
        /// <summary>A pull-to-refresh gesture (as the user would): refreshing on, listener and Refresh handlers run.</summary>
        public void PerformRefresh()
        {
            if (!Enabled || CanChildScrollUp()) return;
            _refreshing = true;
            _listener?.OnRefresh();
            Refresh?.Invoke(this, EventArgs.Empty);
        }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutChildrenPlain();
        public interface IOnRefreshListener { void OnRefresh(); }
    }
}

namespace AndroidX.Transitions
{
    public class Transition : Java.Lang.Object { public Transition SetDuration(long duration) => this; }
    public class AutoTransition : Transition { }
    public class Fade : Transition { public Fade() { } public Fade(int fadingMode) { } }
    public class ChangeBounds : Transition { }
    public static class TransitionManager
    {
        public static void BeginDelayedTransition(ViewGroup sceneRoot) { }
        public static void BeginDelayedTransition(ViewGroup sceneRoot, Transition transition) { }
        public static void EndTransitions(ViewGroup sceneRoot) { }
    }
}

namespace AndroidX.LocalBroadcastManager.Content
{
    /// <summary>Broadcasts inside the process: receivers get matching intents on the main looper.</summary>
    public sealed class LocalBroadcastManager : Java.Lang.Object
    {
        static readonly LocalBroadcastManager Instance = new LocalBroadcastManager();
        readonly List<(BroadcastReceiver receiver, IntentFilter filter)> _receivers = new List<(BroadcastReceiver, IntentFilter)>();
        Context _context;
        LocalBroadcastManager() { }
        public static LocalBroadcastManager GetInstance(Context context) { Instance._context ??= context?.ApplicationContext ?? context; return Instance; }
        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { lock (_receivers) _receivers.Add((receiver, filter)); }
        public void UnregisterReceiver(BroadcastReceiver receiver) { lock (_receivers) _receivers.RemoveAll(r => r.receiver == receiver); }
        List<BroadcastReceiver> Targets(Intent intent) { lock (_receivers) return _receivers.Where(r => r.filter == null || r.filter.Matches(intent)).Select(r => r.receiver).Distinct().ToList(); }
        public bool SendBroadcast(Intent intent)
        {
            var targets = Targets(intent);
            foreach (var r in targets) AndroidHost.Post(() => r.OnReceive(_context, intent));
            return targets.Count > 0;
        }
        public void SendBroadcastSync(Intent intent) { foreach (var r in Targets(intent)) r.OnReceive(_context, intent); }
    }
}

namespace AndroidX.Work
{
    public enum NetworkType { NotRequired = 0, Connected = 1, Unmetered = 2, NotRoaming = 3, Metered = 4 }
    public enum ExistingPeriodicWorkPolicy { Replace = 0, Keep = 1, Update = 2, CancelAndReenqueue = 3 }
    public enum ExistingWorkPolicy { Replace = 0, Keep = 1, Append = 2, AppendOrReplace = 3 }

    public sealed class Constraints : Java.Lang.Object
    {
        public Constraints() { }
        public NetworkType RequiredNetworkType { get; set; }
        public bool RequiresCharging { get; set; }
        public bool RequiresBatteryNotLow { get; set; }
        public sealed class Builder : Java.Lang.Object
        {
            readonly Constraints _c = new Constraints();
            public Builder SetRequiredNetworkType(NetworkType t) { _c.RequiredNetworkType = t; return this; }
            public Builder SetRequiresCharging(bool v) { _c.RequiresCharging = v; return this; }
            public Builder SetRequiresBatteryNotLow(bool v) { _c.RequiresBatteryNotLow = v; return this; }
            public Constraints Build() => _c;
        }
    }

    public sealed class WorkerParameters : Java.Lang.Object
    {
        internal WorkerParameters(Java.Util.UUID id) { Id = id; }
        public Java.Util.UUID Id { get; }
        public Data InputData { get; } = new Data();
        public int RunAttemptCount { get; internal set; }
    }

    public sealed class Data : Java.Lang.Object
    {
        public string GetString(string key) => null;
        public bool GetBoolean(string key, bool defaultValue) => defaultValue;
        public int GetInt(string key, int defaultValue) => defaultValue;
    }

    public abstract class ListenableWorker : Java.Lang.Object
    {
        protected ListenableWorker(Context appContext, WorkerParameters workerParams) { ApplicationContext = appContext; Parameters = workerParams; }
        public Context ApplicationContext { get; }
        internal WorkerParameters Parameters;
        public Java.Util.UUID Id => Parameters?.Id;
        public bool IsStopped { get; internal set; }
        public virtual void OnStopped() { }

        public abstract class Result : Java.Lang.Object
        {
            public static Result InvokeSuccess() => new Success();
            public static Result InvokeSuccess(Data outputData) => new Success();
            public static Result InvokeFailure() => new Failure();
            public static Result InvokeRetry() => new Retry();
            public sealed class Success : Result { }
            public sealed class Failure : Result { }
            public sealed class Retry : Result { }
        }
    }

    public abstract class Worker : ListenableWorker
    {
        protected Worker(Context context, WorkerParameters workerParams) : base(context, workerParams) { }
        public abstract Result DoWork();
    }

    public abstract class WorkRequest : Java.Lang.Object
    {
        internal Type WorkerType;
        internal Constraints ConstraintsValue;
        public Java.Util.UUID Id { get; } = Java.Util.UUID.RandomUUID();
    }

    public sealed class OneTimeWorkRequest : WorkRequest
    {
        public static OneTimeWorkRequest From(Type workerClass) => new OneTimeWorkRequest { WorkerType = workerClass };
        public sealed class Builder : Java.Lang.Object
        {
            readonly OneTimeWorkRequest _r;
            public Builder(Type workerClass) { _r = new OneTimeWorkRequest { WorkerType = workerClass }; }
            public static Builder From(Type workerClass) => new Builder(workerClass);
            public Builder SetConstraints(Constraints c) { _r.ConstraintsValue = c; return this; }
            public OneTimeWorkRequest Build() => _r;
        }
    }

    public sealed class PeriodicWorkRequest : WorkRequest
    {
        public TimeSpan RepeatInterval { get; internal set; }
        public sealed class Builder : Java.Lang.Object
        {
            readonly PeriodicWorkRequest _r;
            Builder(Type workerClass, TimeSpan interval) { _r = new PeriodicWorkRequest { WorkerType = workerClass, RepeatInterval = interval }; }
            public Builder(Type workerClass, long repeatInterval, Java.Util.Concurrent.TimeUnit repeatIntervalTimeUnit) : this(workerClass, Java.Util.Concurrent.TimeUnitExtensions.ToTimeSpan(repeatIntervalTimeUnit, repeatInterval)) { }
            public static Builder From<TWorker>(TimeSpan repeatInterval) where TWorker : ListenableWorker => new Builder(typeof(TWorker), repeatInterval);
            public static Builder From(Type workerClass, TimeSpan repeatInterval) => new Builder(workerClass, repeatInterval);
            public static Builder From<TWorker>(long repeatInterval, Java.Util.Concurrent.TimeUnit unit) where TWorker : ListenableWorker => new Builder(typeof(TWorker), Java.Util.Concurrent.TimeUnitExtensions.ToTimeSpan(unit, repeatInterval));
            public Builder SetConstraints(Constraints c) { _r.ConstraintsValue = c; return this; }
            public Builder AddTag(string tag) => this;
            public PeriodicWorkRequest Build() => _r;
        }
    }

    public interface IOperation { }
    sealed class Operation : Java.Lang.Object, IOperation { }

    /// <summary>Keeps enqueued work; nothing runs by itself (no background scheduler here). RunWork runs a worker now.</summary>
    public sealed class WorkManager : Java.Lang.Object
    {
        static readonly WorkManager _instance = new WorkManager();
        readonly Dictionary<string, WorkRequest> _unique = new Dictionary<string, WorkRequest>();
        readonly List<WorkRequest> _all = new List<WorkRequest>();
        WorkManager() { }
        public static WorkManager Instance => _instance;
        public static WorkManager GetInstance(Context context) => _instance;
        public IReadOnlyDictionary<string, WorkRequest> UniqueWork => _unique;
        public IOperation Enqueue(WorkRequest request) { _all.Add(request); return new Operation(); }
        public IOperation EnqueueUniquePeriodicWork(string uniqueWorkName, ExistingPeriodicWorkPolicy policy, PeriodicWorkRequest request)
        {
            if (policy == ExistingPeriodicWorkPolicy.Keep && _unique.ContainsKey(uniqueWorkName)) return new Operation();
            _unique[uniqueWorkName] = request;
            return new Operation();
        }
        public IOperation EnqueueUniqueWork(string uniqueWorkName, ExistingWorkPolicy policy, OneTimeWorkRequest request) { _unique[uniqueWorkName] = request; return new Operation(); }
        public IOperation CancelUniqueWork(string uniqueWorkName) { _unique.Remove(uniqueWorkName); return new Operation(); }
        public IOperation CancelAllWork() { _unique.Clear(); _all.Clear(); return new Operation(); }
        public IOperation CancelAllWorkByTag(string tag) => new Operation();

        /// <summary>Runs the worker of a request now (creates it with (Context, WorkerParameters) and calls DoWork).</summary>
        public ListenableWorker.Result RunWork(WorkRequest request)
        {
            var worker = (Worker)Activator.CreateInstance(request.WorkerType, new object[] { (Context)AndroidHost.Application, new WorkerParameters(request.Id) });
            return worker.DoWork();
        }
    }
}

namespace Java.Util
{
    public sealed class UUID : Java.Lang.Object
    {
        readonly Guid _g;
        UUID(Guid g) { _g = g; }
        public static UUID RandomUUID() => new UUID(Guid.NewGuid());
        public static UUID FromString(string name) => new UUID(Guid.Parse(name));
        public override string ToString() => _g.ToString();
        public override bool Equals(object obj) => obj is UUID u && u._g == _g;
        public override int GetHashCode() => _g.GetHashCode();
    }
}

namespace AndroidX.Biometric
{
    /// <summary>No biometric sensor on this host unless a test says so (BiometricManager.Available).</summary>
    public class BiometricManager : Java.Lang.Object
    {
        public const int BiometricSuccess = 0;
        public const int BiometricErrorHwUnavailable = 1;
        public const int BiometricErrorNoneEnrolled = 11;
        public const int BiometricErrorNoHardware = 12;
        public static int AvailabilityOverride { get; set; } = BiometricErrorNoHardware;
        BiometricManager() { }
        public static BiometricManager From(Context context) => new BiometricManager();
        public int CanAuthenticate() => AvailabilityOverride;
        public int CanAuthenticate(int authenticators) => AvailabilityOverride;
        public static class Authenticators
        {
            public const int BiometricStrong = 15;
            public const int BiometricWeak = 255;
            public const int DeviceCredential = 32768;
        }
    }
}
