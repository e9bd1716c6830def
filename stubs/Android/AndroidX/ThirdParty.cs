// Stands in for Google Material (TextInputLayout/EditText, FloatingActionButton, TabLayout, MaterialCardView, dialogs),
// Google Play Services Maps (a map that keeps its camera, markers and listeners; nothing is drawn), the Maps Android
// Utils clustering (items kept, no rendering) and Lottie (LottieAnimationView keeps its composition/progress state).
using System;
using Android;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.TextField
{
    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context) { Orientation = global::Android.Widget.Orientation.Vertical; }
        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs) { Orientation = global::Android.Widget.Orientation.Vertical; }
        public TextInputLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Orientation = global::Android.Widget.Orientation.Vertical; }
        protected TextInputLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public EditText EditText { get; private set; }
        public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
        {
            base.AddView(child, index, @params);
            if (child is EditText e && EditText == null) EditText = e;
        }
        public string Error { get => ErrorFormatted?.ToString(); set { ErrorFormatted = value == null ? null : new Java.Lang.String(value); if (value != null) ErrorEnabled = true; } }
        public Java.Lang.ICharSequence ErrorFormatted { get; set; }
        public bool ErrorEnabled { get; set; }
        public bool HintEnabled { get; set; } = true;
        public bool HintAnimationEnabled { get; set; } = true;
        public string Hint { get; set; }
        public string HelperText { get; set; }
        public bool HelperTextEnabled { get; set; }
        public bool CounterEnabled { get; set; }
        public int CounterMaxLength { get; set; }
        public bool PasswordVisibilityToggleEnabled { get; set; }
        public int EndIconMode { get; set; }
        public int BoxBackgroundMode { get; set; }
        public void SetErrorTextAppearance(int errorTextAppearance) { }
        public void SetHintTextAppearance(int resId) { }
        public void SetBoxStrokeColorStateList(global::Android.Content.Res.ColorStateList colors) { }
    }

    public class TextInputEditText : AndroidX.AppCompat.Widget.AppCompatEditText
    {
        public TextInputEditText(Context context) : base(context) { }
        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextInputEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected TextInputEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

namespace Google.Android.Material.FloatingActionButton
{
    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { }
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FloatingActionButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected FloatingActionButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public void Show() => Visibility = ViewStates.Visible;
        public void Hide() => Visibility = ViewStates.Gone;
        public int Size { get; set; }
    }
}

namespace Google.Android.Material.Card
{
    public class MaterialCardView : AndroidX.CardView.Widget.CardView
    {
        public MaterialCardView(Context context) : base(context) { }
        public MaterialCardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public MaterialCardView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected MaterialCardView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int StrokeWidth { get; set; }
        public int StrokeColor { get; set; }
        public bool Checkable { get; set; }
        public bool Checked { get; set; }
    }
}

namespace Google.Android.Material.Tabs
{
    public class TabLayout : HorizontalScrollView
    {
        readonly List<Tab> _tabs = new List<Tab>();
        public TabLayout(Context context) : base(context) { }
        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TabLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected TabLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int TabCount => _tabs.Count;
        public int SelectedTabPosition { get; private set; } = -1;
        public event EventHandler<TabSelectedEventArgs> TabSelected;
        public Tab NewTab() => new Tab(this);
        public void AddTab(Tab tab) { tab.Position = _tabs.Count; _tabs.Add(tab); if (SelectedTabPosition < 0) SelectTab(tab); }
        public Tab GetTabAt(int index) => index >= 0 && index < _tabs.Count ? _tabs[index] : null;
        public void RemoveAllTabs() { _tabs.Clear(); SelectedTabPosition = -1; }
        public void SelectTab(Tab tab) { SelectedTabPosition = tab?.Position ?? -1; if (tab != null) TabSelected?.Invoke(this, new TabSelectedEventArgs(tab)); }
        public void SetupWithViewPager(AndroidX.ViewPager.Widget.ViewPager viewPager)
        {
            RemoveAllTabs();
            var a = viewPager?.Adapter;
            if (a == null) return;
            for (int i = 0; i < a.Count; i++) AddTab(NewTab().SetText(a.GetPageTitle(i)));
            viewPager.PageSelected += (s, e) => { if (e.Position != SelectedTabPosition) SelectTab(GetTabAt(e.Position)); };
            TabSelected += (s, e) => { if (viewPager.CurrentItem != e.Tab.Position) viewPager.CurrentItem = e.Tab.Position; };
        }
        public void SetSelectedTabIndicatorColor(int color) { }
        public void SetTabTextColors(int normalColor, int selectedColor) { }
        public int TabMode { get; set; }
        public int TabGravity { get; set; }

        public sealed class Tab : Java.Lang.Object
        {
            readonly TabLayout _parent;
            internal Tab(TabLayout parent) { _parent = parent; }
            public int Position { get; internal set; }
            public string Text { get; private set; }
            public View CustomView { get; private set; }
            public Java.Lang.Object Tag { get; set; }
            public bool IsSelected => _parent.SelectedTabPosition == Position;
            public Tab SetText(string text) { Text = text; return this; }
            public Tab SetCustomView(View view) { CustomView = view; return this; }
            public Tab SetIcon(int resId) => this;
            public void Select() => _parent.SelectTab(this);
        }

        public class TabSelectedEventArgs : EventArgs { public TabSelectedEventArgs(Tab tab) { Tab = tab; } public Tab Tab { get; } }
    }
}

namespace Google.Android.Material.Dialog
{
    public class MaterialAlertDialogBuilder : AndroidX.AppCompat.App.AlertDialog.Builder
    {
        public MaterialAlertDialogBuilder(Context context) : base(context) { }
        public MaterialAlertDialogBuilder(Context context, int overrideThemeResId) : base(context, overrideThemeResId) { }
    }
}


namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
        public override bool Equals(object obj) => obj is LatLng l && l.Latitude == Latitude && l.Longitude == Longitude;
        public override int GetHashCode() => Latitude.GetHashCode() ^ Longitude.GetHashCode();
        public override string ToString() => "lat/lng: (" + Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")";
    }

    public sealed class LatLngBounds : Java.Lang.Object
    {
        public LatLngBounds(LatLng southwest, LatLng northeast) { Southwest = southwest; Northeast = northeast; }
        public LatLng Southwest { get; }
        public LatLng Northeast { get; }
        public LatLng Center => new LatLng((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + Northeast.Longitude) / 2);
        public bool Contains(LatLng point) => point.Latitude >= Southwest.Latitude && point.Latitude <= Northeast.Latitude && point.Longitude >= Southwest.Longitude && point.Longitude <= Northeast.Longitude;
        public sealed class Builder : Java.Lang.Object
        {
            readonly List<LatLng> _points = new List<LatLng>();
            public Builder Include(LatLng point) { _points.Add(point); return this; }
            public LatLngBounds Build() => new LatLngBounds(new LatLng(_points.Min(p => p.Latitude), _points.Min(p => p.Longitude)), new LatLng(_points.Max(p => p.Latitude), _points.Max(p => p.Longitude)));
        }
    }

    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(string source) { Source = source; }
        public string Source { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public const float HueRed = 0f;
        public const float HueAzure = 210f;
        public static BitmapDescriptor FromBitmap(Bitmap image) => new BitmapDescriptor("bitmap " + image?.Width + "x" + image?.Height);
        public static BitmapDescriptor FromResource(int resourceId) => new BitmapDescriptor("@drawable/" + AndroidHost.Resources.GetEntryName(resourceId));
        public static BitmapDescriptor DefaultMarker() => new BitmapDescriptor("default");
        public static BitmapDescriptor DefaultMarker(float hue) => new BitmapDescriptor("default " + hue);
    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        public MarkerOptions() { }
        public LatLng Position { get; private set; }
        public string Title { get; private set; }
        public string Snippet { get; private set; }
        public BitmapDescriptor Icon { get; private set; }
        public bool IsVisible { get; private set; } = true;
        public MarkerOptions SetPosition(LatLng latlng) { Position = latlng; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
        public MarkerOptions SetSnippet(string snippet) { Snippet = snippet; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor iconDescriptor) { Icon = iconDescriptor; return this; }
        public MarkerOptions Visible(bool visible) { IsVisible = visible; return this; }
        public MarkerOptions Anchor(float u, float v) => this;
        public MarkerOptions InvokeZIndex(float zIndex) => this;
    }

    public sealed class Marker : Java.Lang.Object
    {
        internal Marker(MarkerOptions o) { Position = o.Position; Title = o.Title; Snippet = o.Snippet; Visible = o.IsVisible; }
        public LatLng Position { get; set; }
        public string Title { get; set; }
        public string Snippet { get; set; }
        public bool Visible { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public string Id { get; } = Guid.NewGuid().ToString("N");
        public void Remove() => Visible = false;
        public void SetIcon(BitmapDescriptor icon) { }
        public void ShowInfoWindow() { }
        public void HideInfoWindow() { }
    }

    public sealed class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom, float tilt, float bearing) { Target = target; Zoom = zoom; Tilt = tilt; Bearing = bearing; }
        public LatLng Target { get; }
        public float Zoom { get; }
        public float Tilt { get; }
        public float Bearing { get; }
        public static CameraPosition FromLatLngZoom(LatLng target, float zoom) => new CameraPosition(target, zoom, 0, 0);
    }
}

namespace Android.Gms.Maps
{
    using global::Android.Gms.Maps.Model;

    public interface IOnMapReadyCallback { void OnMapReady(GoogleMap googleMap); }

    public sealed class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate(Func<CameraPosition, CameraPosition> apply) { Apply = apply; }
        internal Func<CameraPosition, CameraPosition> Apply { get; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLng(LatLng latLng) => new CameraUpdate(c => new CameraPosition(latLng, c.Zoom, c.Tilt, c.Bearing));
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(c => new CameraPosition(latLng, zoom, c.Tilt, c.Bearing));
        public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition) => new CameraUpdate(c => cameraPosition);
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding) => new CameraUpdate(c => new CameraPosition(bounds.Center, c.Zoom, c.Tilt, c.Bearing));
        public static CameraUpdate ZoomTo(float zoom) => new CameraUpdate(c => new CameraPosition(c.Target, zoom, c.Tilt, c.Bearing));
        public static CameraUpdate ZoomIn() => new CameraUpdate(c => new CameraPosition(c.Target, c.Zoom + 1, c.Tilt, c.Bearing));
        public static CameraUpdate ZoomOut() => new CameraUpdate(c => new CameraPosition(c.Target, c.Zoom - 1, c.Tilt, c.Bearing));
    }

    /// <summary>A map: camera, markers and listeners kept; camera moves notify the idle listener; nothing is drawn.</summary>
    public sealed class GoogleMap : Java.Lang.Object
    {
        readonly List<Marker> _markers = new List<Marker>();
        IOnCameraIdleListener _idle;
        IOnMarkerClickListener _markerClick;
        internal GoogleMap() { }
        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(52.1326, 5.2913), 7f, 0, 0);
        public IReadOnlyList<Marker> Markers => _markers;
        public int MapType { get; set; } = 1;
        public bool MyLocationEnabled { get; set; }
        public UiSettings UiSettings { get; } = new UiSettings();
        public event EventHandler<MapClickEventArgs> MapClick;
        public event EventHandler<MarkerClickEventArgs> MarkerClick;
        public event EventHandler CameraIdle;
        public Marker AddMarker(MarkerOptions options) { var m = new Marker(options); _markers.Add(m); return m; }
        public void Clear() => _markers.Clear();
        public void MoveCamera(CameraUpdate update) { CameraPosition = update.Apply(CameraPosition); NotifyIdle(); }
        public void AnimateCamera(CameraUpdate update) => MoveCamera(update);
        public void AnimateCamera(CameraUpdate update, int durationMs, ICancelableCallback callback) { MoveCamera(update); callback?.OnFinish(); }
        void NotifyIdle() => AndroidHost.Post(() => { _idle?.OnCameraIdle(); CameraIdle?.Invoke(this, EventArgs.Empty); });
        public void SetOnCameraIdleListener(IOnCameraIdleListener listener) => _idle = listener;
        public void SetOnMarkerClickListener(IOnMarkerClickListener listener) => _markerClick = listener;
        public void SetOnInfoWindowClickListener(IOnInfoWindowClickListener listener) { }
        public void SetMapStyle(MapStyleOptions style) { }
        public void SetPadding(int left, int top, int right, int bottom) { }
        /// <summary>A tap on the map (as the user would).</summary>
        public void PerformMapClick(LatLng point) => MapClick?.Invoke(this, new MapClickEventArgs(point));
        /// <summary>A tap on a marker (as the user would).</summary>
        public bool PerformMarkerClick(Marker marker)
        {
            if (_markerClick != null && _markerClick.OnMarkerClick(marker)) return true;
            var e = new MarkerClickEventArgs(false, marker);
            MarkerClick?.Invoke(this, e);
            return e.Handled;
        }

        public interface IOnCameraIdleListener { void OnCameraIdle(); }
        public interface IOnMarkerClickListener { bool OnMarkerClick(Marker marker); }
        public interface IOnInfoWindowClickListener { void OnInfoWindowClick(Marker marker); }
        public interface ICancelableCallback { void OnCancel(); void OnFinish(); }
        public class MapClickEventArgs : EventArgs { public MapClickEventArgs(LatLng point) { Point = point; } public LatLng Point { get; } }
        public class MarkerClickEventArgs : EventArgs { public MarkerClickEventArgs(bool handled, Marker marker) { Handled = handled; Marker = marker; } public bool Handled { get; set; } public Marker Marker { get; } }
    }

    public sealed class UiSettings : Java.Lang.Object
    {
        public bool ZoomControlsEnabled { get; set; }
        public bool MyLocationButtonEnabled { get; set; }
        public bool MapToolbarEnabled { get; set; }
        public bool CompassEnabled { get; set; }
        public bool RotateGesturesEnabled { get; set; } = true;
        public bool ScrollGesturesEnabled { get; set; } = true;
        public bool ZoomGesturesEnabled { get; set; } = true;
    }

    public sealed class MapStyleOptions : Java.Lang.Object
    {
        public MapStyleOptions(string json) { }
        public static MapStyleOptions LoadRawResourceStyle(Context context, int resourceId) => new MapStyleOptions(null);
    }

    public static class MapsInitializer
    {
        public static int Initialize(Context context) => 0;
    }

    public class MapView : FrameLayout
    {
        readonly GoogleMap _map = new GoogleMap();
        bool _created;
        public MapView(Context context) : base(context) { }
        public MapView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public MapView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
        protected MapView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public void GetMapAsync(IOnMapReadyCallback callback) => AndroidHost.Post(() => callback.OnMapReady(_map));
        public void OnCreate(Bundle savedInstanceState) => _created = true;
        public void OnStart() { }
        public void OnResume() { }
        public void OnPause() { }
        public void OnStop() { }
        public void OnDestroy() => _created = false;
        public void OnLowMemory() { }
        public void OnSaveInstanceState(Bundle outState) { }
    }

    public class SupportMapFragment : AndroidX.Fragment.App.Fragment
    {
        readonly GoogleMap _map = new GoogleMap();
        public SupportMapFragment() { }
        public static SupportMapFragment NewInstance() => new SupportMapFragment();
        public void GetMapAsync(IOnMapReadyCallback callback) => AndroidHost.Post(() => callback.OnMapReady(_map));
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => new FrameLayout(inflater.Context);
    }
}

namespace Com.Google.Maps.Android.Clustering
{
    using global::Android.Gms.Maps;
    using global::Android.Gms.Maps.Model;

    public interface IClusterItem
    {
        LatLng Position { get; }
        string Title { get; }
        string Snippet { get; }
    }

    public interface ICluster
    {
        LatLng Position { get; }
        ICollection<IClusterItem> Items { get; }
        int Size { get; }
    }

    sealed class StaticCluster : Java.Lang.Object, ICluster
    {
        public StaticCluster(LatLng position, List<IClusterItem> items) { Position = position; Items = items; }
        public LatLng Position { get; }
        public ICollection<IClusterItem> Items { get; }
        public int Size => Items.Count;
    }

    /// <summary>Keeps the items; Cluster() groups items at the same rounded position (no rendering).</summary>
    public class ClusterManager : Java.Lang.Object, GoogleMap.IOnCameraIdleListener, GoogleMap.IOnMarkerClickListener
    {
        readonly List<IClusterItem> _items = new List<IClusterItem>();
        IOnClusterClickListener _clusterClick;
        IOnClusterItemClickListener _itemClick;
        public ClusterManager(Context context, GoogleMap map) { Map = map; }
        public GoogleMap Map { get; }
        public View.IClusterRenderer Renderer { get; set; }
        public IReadOnlyList<IClusterItem> Items => _items;
        public IReadOnlyList<ICluster> Clusters { get; private set; } = new List<ICluster>();
        public bool AddItem(IClusterItem item) { _items.Add(item); return true; }
        public bool AddItems(System.Collections.ICollection items) { _items.AddRange(items.Cast<IClusterItem>()); return true; }
        public bool RemoveItem(IClusterItem item) => _items.Remove(item);
        public void ClearItems() => _items.Clear();
        public void Cluster()
        {
            Clusters = _items.GroupBy(i => (Math.Round(i.Position.Latitude, 2), Math.Round(i.Position.Longitude, 2)))
                .Select(g => (ICluster)new StaticCluster(g.First().Position, g.ToList())).ToList();
        }
        public void SetOnClusterClickListener(IOnClusterClickListener listener) => _clusterClick = listener;
        public void SetOnClusterItemClickListener(IOnClusterItemClickListener listener) => _itemClick = listener;
        public void OnCameraIdle() => Cluster();
        public bool OnMarkerClick(Marker marker) => false;
        /// <summary>A tap on a cluster or an item (as the user would).</summary>
        public bool PerformClusterClick(ICluster cluster) => cluster.Size == 1 && _itemClick != null ? _itemClick.OnClusterItemClick(cluster.Items.First()) : _clusterClick?.OnClusterClick(cluster) == true;

        public interface IOnClusterClickListener { bool OnClusterClick(ICluster cluster); }
        public interface IOnClusterItemClickListener { bool OnClusterItemClick(Java.Lang.Object item); bool OnClusterItemClick(IClusterItem item) => OnClusterItemClick(item as Java.Lang.Object); }
    }
}

namespace Com.Google.Maps.Android.Clustering.View
{
    using global::Android.Gms.Maps;
    using global::Android.Gms.Maps.Model;

    public interface IClusterRenderer { }

    public class DefaultClusterRenderer : Java.Lang.Object, IClusterRenderer
    {
        public DefaultClusterRenderer(Context context, GoogleMap map, ClusterManager clusterManager) { }
        protected virtual void OnBeforeClusterItemRendered(Java.Lang.Object item, MarkerOptions markerOptions) { }
        protected virtual void OnBeforeClusterRendered(ICluster cluster, MarkerOptions markerOptions) { }
        protected virtual bool ShouldRenderAsCluster(ICluster cluster) => cluster.Size > 1;
        public int MinClusterSize { get; set; } = 4;
    }
}

namespace Com.Google.Maps.Android.UI
{
    public class IconGenerator : Java.Lang.Object
    {
        public const int StyleDefault = 1;
        public const int StyleWhite = 2;
        View _content;
        public IconGenerator(Context context) { }
        public Bitmap MakeIcon() => Bitmap.CreateBitmap(48, 48, Bitmap.Config.Argb8888);
        public Bitmap MakeIcon(string text) => Bitmap.CreateBitmap(Math.Max(48, (text?.Length ?? 0) * 8), 48, Bitmap.Config.Argb8888);
        public Bitmap MakeIcon(Java.Lang.ICharSequence text) => MakeIcon(text?.ToString());
        public void SetBackground(global::Android.Graphics.Drawables.Drawable background) { }
        public void SetContentPadding(int left, int top, int right, int bottom) { }
        public void SetContentView(View contentView) => _content = contentView;
        public void SetTextAppearance(int resid) { }
        public void SetTextAppearance(Context context, int resid) { }
        public void SetStyle(int style) { }
        public void SetColor(int color) { }
    }
}

namespace Com.Airbnb.Lottie
{
    /// <summary>A Lottie composition: the animation file's duration and frame rate (read from the JSON's ip/op/fr), nothing drawn.</summary>
    public class LottieComposition : Java.Lang.Object
    {
        internal LottieComposition(float duration) { Duration = duration; }
        public float Duration { get; }

        public static class Factory
        {
            public static LottieComposition FromFileSync(Context context, string fileName)
            {
                foreach (var dir in AndroidHost.EffectiveResourceDirectories())
                {
                    var assets = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(dir).TrimEnd(System.IO.Path.DirectorySeparatorChar)), "Assets", fileName);
                    if (File.Exists(assets)) return FromJson(File.ReadAllText(assets));
                }
                return new LottieComposition(1000f);
            }
            public static LottieComposition FromJsonSync(Android.Content.Res.Resources res, Org.Json.JSONObject json) => new LottieComposition(1000f);
            internal static LottieComposition FromJson(string json)
            {
                try
                {
                    using var doc = System.Text.Json.JsonDocument.Parse(json);
                    var r = doc.RootElement;
                    float ip = r.TryGetProperty("ip", out var a) ? a.GetSingle() : 0, op = r.TryGetProperty("op", out var b) ? b.GetSingle() : 60, fr = r.TryGetProperty("fr", out var c) ? c.GetSingle() : 60;
                    return new LottieComposition((op - ip) / Math.Max(1f, fr) * 1000f);
                }
                catch (Exception) { return new LottieComposition(1000f); }
            }
        }
    }

    public class LottieAnimationView : AndroidX.AppCompat.Widget.AppCompatImageView
    {
        LottieComposition _composition;
        public LottieAnimationView(Context context) : base(context) { }
        public LottieAnimationView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public LottieAnimationView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected LottieAnimationView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public LottieComposition Composition { get => _composition; set => _composition = value; }
        public long Duration => (long)(_composition?.Duration ?? 0);
        public bool IsAnimating { get; private set; }
        public float Progress { get; set; }
        public float Speed { get; set; } = 1f;
        public int RepeatCount { get; set; }
        public int RepeatMode { get; set; }
        public string AnimationName { get; private set; }
        public event EventHandler AnimationEnd;
        public event EventHandler AnimationStart;
        readonly List<global::Android.Animation.Animator.IAnimatorListener> _listeners = new List<global::Android.Animation.Animator.IAnimatorListener>();
        public void AddAnimatorListener(global::Android.Animation.Animator.IAnimatorListener listener) => _listeners.Add(listener);
        public void RemoveAnimatorListener(global::Android.Animation.Animator.IAnimatorListener listener) => _listeners.Remove(listener);
        public void RemoveAllAnimatorListeners() => _listeners.Clear();
        public void SetAnimation(string assetName) { AnimationName = assetName; _composition = LottieComposition.Factory.FromFileSync(Context, assetName); }
        public void SetAnimation(int rawRes) { AnimationName = AndroidHost.Resources.GetEntryName(rawRes); _composition = new LottieComposition(1000f); }
        public void Loop(bool loop) => RepeatCount = loop ? -1 : 0;
        /// <summary>Plays: a looping animation stays "animating"; otherwise it ends (progress 1) on the next turn of the main looper.</summary>
        public void PlayAnimation()
        {
            IsAnimating = true;
            foreach (var l in _listeners.ToList()) l.OnAnimationStart(null);
            AnimationStart?.Invoke(this, EventArgs.Empty);
            if (RepeatCount != 0) return;
            AndroidHost.Post(() =>
            {
                if (!IsAnimating) return;
                IsAnimating = false; Progress = 1f;
                foreach (var l in _listeners.ToList()) l.OnAnimationEnd(null);
                AnimationEnd?.Invoke(this, EventArgs.Empty);
            });
        }
        public void ResumeAnimation() => PlayAnimation();
        public void PauseAnimation() => IsAnimating = false;
        public void CancelAnimation() { if (!IsAnimating) return; IsAnimating = false; foreach (var l in _listeners.ToList()) l.OnAnimationCancel(null); }
        public void SetMinAndMaxProgress(float min, float max) { }
        public void SetMinAndMaxFrame(int min, int max) { }
        public int Frame { get; set; }
    }
}

namespace Org.Json
{
    public class JSONObject : Java.Lang.Object
    {
        public JSONObject(string json) { Json = json; }
        public string Json { get; }
        public override string ToString() => Json;
    }
}
