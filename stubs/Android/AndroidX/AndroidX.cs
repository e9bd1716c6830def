// Stands in for the smaller AndroidX libraries: Core (ContextCompat, ViewCompat, WindowInsetsCompat, DrawableCompat,
// ColorUtils, NestedScrollView, NotificationManagerCompat, FileProvider), AppCompat widgets, CardView,
// CoordinatorLayout, DrawerLayout, SwipeRefreshLayout, Transitions, LocalBroadcastManager (in-process broadcasts),
// Work (a WorkManager that keeps enqueued requests), Biometric (no sensor).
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
        /// <summary>
        /// This stub always returns Granted, so code paths for a denied permission never run.
        /// AndroidX reports whether the permission has actually been granted.
        /// </summary>
        public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;
    }

    public class FileProvider : ContentProvider
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) => Android.Net.Uri.Parse("content://" + authority + "/files" + file.AbsolutePath);
    }
}

namespace AndroidX.Core.Content.Resources
{
    public static class ResourcesCompat { }
}

namespace AndroidX.Core.App
{
    public sealed class NotificationManagerCompat : Java.Lang.Object
    {
        NotificationManagerCompat() { }
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();
        /// <summary>
        /// Always true here. AndroidX returns false when the user has turned off notifications for
        /// the app.
        /// </summary>
        public bool AreNotificationsEnabled() => true;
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
    }

    public enum BlendModeCompat { Clear, Src, Dst, SrcOver, DstOver, SrcIn, DstIn, SrcOut, DstOut, SrcAtop, DstAtop, Xor, Plus, Modulate, Screen, Overlay, Darken, Lighten, Multiply }

    /// <summary>
    /// Modes without a case here, such as Darken, Overlay or Plus, all become SrcIn in this stub,
    /// whereas AndroidX keeps the requested mode.
    /// </summary>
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
        /// <summary>
        /// There is no range check here, while AndroidX throws IllegalArgumentException for an
        /// alpha outside 0 to 255. In this stub, 256 shifted by 24 overflows to 0, giving a fully
        /// transparent colour.
        /// </summary>
        public static int SetAlphaComponent(int color, int alpha) => (color & 0x00FFFFFF) | (alpha << 24);
    }
}

namespace AndroidX.Core.Graphics.Drawable
{
    public static class DrawableCompat
    {
        public static Android.Graphics.Drawables.Drawable Wrap(Android.Graphics.Drawables.Drawable drawable) => drawable;
        public static void SetTint(Android.Graphics.Drawables.Drawable drawable, int tint) => drawable?.SetTint(tint);
        public static void SetTintList(Android.Graphics.Drawables.Drawable drawable, ColorStateList tint) => drawable?.SetTintList(tint);
    }
}

namespace AndroidX.Core.View
{
    public interface IOnApplyWindowInsetsListener { WindowInsetsCompat OnApplyWindowInsets(Android.Views.View v, WindowInsetsCompat insets); }
    public interface IViewPropertyAnimatorListener { void OnAnimationCancel(Android.Views.View view); void OnAnimationEnd(Android.Views.View view); void OnAnimationStart(Android.Views.View view); }

    public sealed class WindowInsetsCompat : Java.Lang.Object
    {
        readonly HashSet<int> _visible = new HashSet<int> { Type.StatusBars(), Type.NavigationBars() };
        /// <summary>
        /// Every inset is zero here, so code that pads for the status bar or the keyboard adds
        /// nothing. AndroidX reports the real sizes.
        /// </summary>
        public AndroidX.Core.Graphics.Insets GetInsets(int typeMask) => AndroidX.Core.Graphics.Insets.None;
        /// <summary>
        /// Only a single type matches here: a combined mask such as StatusBars | NavigationBars (3)
        /// gives false. AndroidX answers true when every type in the mask is visible.
        /// </summary>
        public bool IsVisible(int typeMask) => typeMask == Type.Ime() ? AndroidHost.KeyboardShown : _visible.Contains(typeMask);

        public static class Type
        {
            public static int StatusBars() => 1;
            public static int NavigationBars() => 2;
            public static int Ime() => 8;
        }
    }

    public class WindowInsetsControllerCompat : Java.Lang.Object
    {
        public WindowInsetsControllerCompat(Android.Views.Window window, Android.Views.View view) { }
        public bool AppearanceLightStatusBars { get; set; }
    }

    public static class WindowCompat
    {
        /// <summary>
        /// The body is empty. AndroidX switches the window between fitting inside the system bars
        /// and drawing behind them.
        /// </summary>
        public static void SetDecorFitsSystemWindows(Android.Views.Window window, bool decorFitsSystemWindows) { }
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
        public ViewPropertyAnimatorCompat SetDuration(long value) { _inner.SetDuration(value); return this; }
        public ViewPropertyAnimatorCompat SetInterpolator(Android.Views.Animations.IInterpolator value) { _inner.SetInterpolator(value); return this; }
        public ViewPropertyAnimatorCompat SetListener(IViewPropertyAnimatorListener listener)
        {
            _listener = listener;
            _inner.WithStartAction(() => _listener?.OnAnimationStart(_view)).WithEndAction(() => _listener?.OnAnimationEnd(_view));
            return this;
        }
        public void Start() => _inner.Start();
        public void Cancel() { _inner.Cancel(); _listener?.OnAnimationCancel(_view); }
    }

    public static class ViewCompat
    {
        public const string AutofillHintPassword = "password";
        static readonly Dictionary<Android.Views.View, IOnApplyWindowInsetsListener> _insetListeners = new Dictionary<Android.Views.View, IOnApplyWindowInsetsListener>();

        public static ViewPropertyAnimatorCompat Animate(Android.Views.View view) => new ViewPropertyAnimatorCompat(view);
        public static float GetAlpha(Android.Views.View view) => view.Alpha;
        public static void SetAlpha(Android.Views.View view, float value) => view.Alpha = value;
        public static float GetTranslationX(Android.Views.View view) => view.TranslationX;
        public static float GetTranslationY(Android.Views.View view) => view.TranslationY;
        public static void SetTranslationX(Android.Views.View view, float value) => view.TranslationX = value;
        public static void SetTranslationY(Android.Views.View view, float value) => view.TranslationY = value;
        public static WindowInsetsCompat GetRootWindowInsets(Android.Views.View view) => view.IsAttachedToWindow ? new WindowInsetsCompat() : null;
        public static void PostOnAnimationDelayed(Android.Views.View view, Java.Lang.IRunnable action, long delayMillis) => view.PostOnAnimationDelayed(action, delayMillis);
        public static void SetOnApplyWindowInsetsListener(Android.Views.View view, IOnApplyWindowInsetsListener listener)
        {
            if (listener == null) { _insetListeners.Remove(view); return; }
            _insetListeners[view] = listener;
            // The listener gets one posted call with zero insets, and further calls only through
            // DispatchAll. AndroidX calls it whenever the system applies new insets.
            view.Post(() => listener.OnApplyWindowInsets(view, new WindowInsetsCompat()));
        }
        internal static void DispatchAll() { foreach (var kv in _insetListeners.ToList()) kv.Value.OnApplyWindowInsets(kv.Key, new WindowInsetsCompat()); }
    }

}

namespace AndroidX.Core.Widget
{
    public static class CompoundButtonCompat
    {
        public static void SetButtonTintList(CompoundButton button, ColorStateList tint) => button.ButtonTintList = tint;
    }

    public class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool FullScroll(FocusSearchDirection direction) { ScrollTo(0, direction == FocusSearchDirection.Down ? Math.Max(0, (GetChildAt(0)?.Height ?? 0) - Height) : 0); return true; }
        /// <summary>
        /// SmoothScrollTo and SmoothScrollBy jump at once here, while AndroidX animates the scroll.
        /// </summary>
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
        public void SmoothScrollBy(int dx, int dy) => ScrollBy(dx, dy);
        public override void ScrollTo(int x, int y) { int ox = ScrollX, oy = ScrollY; base.ScrollTo(x, y); if (ox != x || oy != y) { OnScrollChanged(x, y, ox, oy); } }
        public override bool CanScrollVertically(int direction) => direction < 0 ? ScrollY > 0 : (GetChildAt(0)?.Height ?? 0) > Height + ScrollY;
    }
}

namespace AndroidX.AppCompat.Content.Res
{
    public static class AppCompatResources { }
}

namespace AndroidX.AppCompat.Widget
{
    public class AppCompatTextView : TextView
    {
        public AppCompatTextView(Context context) : base(context) { }
        public AppCompatTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AppCompatTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatButton : Button
    {
        public AppCompatButton(Context context) : base(context) { }
        public AppCompatButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AppCompatButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatEditText : EditText
    {
        public AppCompatEditText(Context context) : base(context) { }
        public AppCompatEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AppCompatEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        /// <summary>
        /// The value is only stored; nothing here tints the background, while AppCompat applies the
        /// list to it.
        /// </summary>
        public ColorStateList SupportBackgroundTintList { get; set; }
    }

    public class AppCompatCheckBox : CheckBox
    {
        public AppCompatCheckBox(Context context) : base(context) { }
        public AppCompatCheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context) : base(context) { }
        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppCompatSeekBar : SeekBar
    {
        public AppCompatSeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppCompatImageView : ImageView
    {
        public AppCompatImageView(Context context) : base(context) { }
        public AppCompatImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AppCompatImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class AppCompatSpinner : Spinner
    {
        public AppCompatSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AppCompatSpinner(Context context, int mode) : base(context, null, 0, (SpinnerMode)mode) { }
        public AppCompatSpinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public AppCompatSpinner(Context context, IAttributeSet attrs, int defStyleAttr, int mode) : base(context, attrs, defStyleAttr, (SpinnerMode)mode) { }
        public AppCompatSpinner(Context context, IAttributeSet attrs, int defStyleAttr, int mode, Android.Content.Res.Resources.Theme popupTheme) : base(context, attrs, defStyleAttr, (SpinnerMode)mode) { }
        protected AppCompatSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class LinearLayoutCompat : ViewGroup
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;
        public LinearLayoutCompat(Context context, IAttributeSet attrs) : base(context, attrs) { if (ViewGroup.LayoutParams.Attr(attrs, "orientation") == "vertical") Orientation = Vertical; }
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
            public LayoutParams(ViewGroup.LayoutParams p) : base(p) { }
            public LayoutParams(MarginLayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
            public int Gravity { get; set; } = -1;
        }
    }

    public class ListPopupWindow : Android.Widget.ListPopupWindow
    {
        public ListPopupWindow(Context context) : base(context) { }
    }

    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutChildrenPlain();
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
        /// <summary>
        /// Radius is only stored here. AndroidX's CardView rounds its corners with it.
        /// </summary>
        public float Radius { get; set; }
    }
}

namespace AndroidX.CoordinatorLayout.Widget
{
    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutChildrenPlain();
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
            public int Gravity { get; set; }
        }
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutChildrenPlain();
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        bool _refreshing;
        public SwipeRefreshLayout(Context context) : base(context) { }
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected SwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public event EventHandler Refresh;
        /// <summary>
        /// Setting Refreshing only stores the flag here. AndroidX also shows or hides the progress
        /// spinner.
        /// </summary>
        public bool Refreshing { get => _refreshing; set => _refreshing = value; }
        /// <summary>
        /// The colours are ignored here, while AndroidX colours the spinner with them.
        /// </summary>
        public void SetColorSchemeColors(params int[] colors) { }
        public virtual bool CanChildScrollUp() => GetChildAt(0)?.CanScrollVertically(-1) == true;
        /// <summary>A pull-to-refresh gesture (as the user would): refreshing on, listener and Refresh handlers run.</summary>
        public void PerformRefresh()
        {
            if (!Enabled || CanChildScrollUp()) return;
            _refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutChildrenPlain();
    }
}

namespace AndroidX.Transitions
{
    public static class TransitionManager
    {
        /// <summary>
        /// The body is empty, so layout changes apply at once. AndroidX animates the next layout
        /// changes under sceneRoot.
        /// </summary>
        public static void BeginDelayedTransition(ViewGroup sceneRoot) { }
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
    }
}

namespace AndroidX.Work
{
    public enum NetworkType { NotRequired = 0, Connected = 1, Unmetered = 2, NotRoaming = 3, Metered = 4 }
    public enum ExistingPeriodicWorkPolicy { Replace = 0, Keep = 1, Update = 2, CancelAndReenqueue = 3 }

    public sealed class Constraints : Java.Lang.Object
    {
        public Constraints() { }
        public NetworkType RequiredNetworkType { get; set; }
    }

    public sealed class WorkerParameters : Java.Lang.Object
    {
    }

    public sealed class Data : Java.Lang.Object
    {
    }

    public abstract class ListenableWorker : Java.Lang.Object
    {
        protected ListenableWorker(Context appContext, WorkerParameters workerParams) { ApplicationContext = appContext; Parameters = workerParams; }
        public Context ApplicationContext { get; }
        internal WorkerParameters Parameters;

        public abstract class Result : Java.Lang.Object
        {
            public static Result InvokeSuccess() => new Success();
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
    }

    public sealed class PeriodicWorkRequest : WorkRequest
    {
        public TimeSpan RepeatInterval { get; internal set; }
        public sealed class Builder : Java.Lang.Object
        {
            readonly PeriodicWorkRequest _r;
            Builder(Type workerClass, TimeSpan interval) { _r = new PeriodicWorkRequest { WorkerType = workerClass, RepeatInterval = interval }; }
            public static Builder From<TWorker>(TimeSpan repeatInterval) where TWorker : ListenableWorker => new Builder(typeof(TWorker), repeatInterval);
            public Builder SetConstraints(Constraints c) { _r.ConstraintsValue = c; return this; }
            public PeriodicWorkRequest Build() => _r;
        }
    }

    public interface IOperation { }
    sealed class Operation : Java.Lang.Object, IOperation { }

    /// <summary>Keeps enqueued work; nothing runs by itself (no background scheduler here).</summary>
    public sealed class WorkManager : Java.Lang.Object
    {
        static readonly WorkManager _instance = new WorkManager();
        readonly Dictionary<string, WorkRequest> _unique = new Dictionary<string, WorkRequest>();
        WorkManager() { }
        public static WorkManager Instance => _instance;
        public IOperation EnqueueUniquePeriodicWork(string uniqueWorkName, ExistingPeriodicWorkPolicy policy, PeriodicWorkRequest request)
        {
            if (policy == ExistingPeriodicWorkPolicy.Keep && _unique.ContainsKey(uniqueWorkName)) return new Operation();
            _unique[uniqueWorkName] = request;
            return new Operation();
        }
        public IOperation CancelAllWork() { _unique.Clear(); return new Operation(); }
    }
}

namespace Java.Util
{
    public sealed class UUID : Java.Lang.Object
    {
        readonly Guid _g;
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
        public const int BiometricErrorNoHardware = 12;
        public static int AvailabilityOverride { get; set; } = BiometricErrorNoHardware;
        BiometricManager() { }
        public static BiometricManager From(Context context) => new BiometricManager();
        public int CanAuthenticate() => AvailabilityOverride;
    }
}
