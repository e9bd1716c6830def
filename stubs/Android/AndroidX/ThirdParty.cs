// Stands in for Google Material (TextInputLayout/EditText; FloatingActionButton, TabLayout, MaterialCardView and the
// dialog builder only as the types the code imports), Google Play Services Maps (a map that keeps its camera and
// listeners; nothing is drawn), the Maps Android Utils clustering (items kept, no rendering) and Lottie
// (LottieAnimationView keeps its composition/progress state).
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
        public string Hint { get; set; }
        public void SetErrorTextAppearance(int errorTextAppearance) { }
    }

    public class TextInputEditText : AndroidX.AppCompat.Widget.AppCompatEditText
    {
        public TextInputEditText(Context context) : base(context) { }
        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Google.Android.Material.FloatingActionButton
{
    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Google.Android.Material.Card
{
    public class MaterialCardView : AndroidX.CardView.Widget.CardView
    {
        public MaterialCardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Google.Android.Material.Tabs
{
    public class TabLayout : HorizontalScrollView
    {
        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Google.Android.Material.Dialog
{
    public class MaterialAlertDialogBuilder : Java.Lang.Object { }
}


namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        /// <summary>
        /// Latitude and longitude are stored exactly as given in this stub, unlike the Maps SDK's
        /// LatLng, which clamps latitude to -90..90 and wraps longitude into -180..180.
        /// </summary>
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
        public override bool Equals(object obj) => obj is LatLng l && l.Latitude == Latitude && l.Longitude == Longitude;
        public override int GetHashCode() => Latitude.GetHashCode() ^ Longitude.GetHashCode();
        public override string ToString() => "lat/lng: (" + Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")";
    }

    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(string source) { Source = source; }
        public string Source { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBitmap(Bitmap image) => new BitmapDescriptor("bitmap " + image?.Width + "x" + image?.Height);
        public static BitmapDescriptor FromResource(int resourceId) => new BitmapDescriptor("@drawable/" + AndroidHost.Resources.GetEntryName(resourceId));
    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        public MarkerOptions() { }
        public LatLng Position { get; private set; }
        public string Title { get; private set; }
        public BitmapDescriptor Icon { get; private set; }
        public MarkerOptions SetIcon(BitmapDescriptor iconDescriptor) { Icon = iconDescriptor; return this; }
    }

    public sealed class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom, float tilt, float bearing) { Target = target; Zoom = zoom; Tilt = tilt; Bearing = bearing; }
        public LatLng Target { get; }
        public float Zoom { get; }
        public float Tilt { get; }
        public float Bearing { get; }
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
    }

    /// <summary>A map: camera, markers and listeners kept; camera moves notify the idle listener; nothing is drawn.</summary>
    public sealed class GoogleMap : Java.Lang.Object
    {
        IOnCameraIdleListener _idle;
        IOnMarkerClickListener _markerClick;
        internal GoogleMap() { }
        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(52.1326, 5.2913), 7f, 0, 0);
        public event EventHandler<MapClickEventArgs> MapClick;
        public event EventHandler CameraIdle;
        public void MoveCamera(CameraUpdate update) { CameraPosition = update.Apply(CameraPosition); NotifyIdle(); }
        /// <summary>
        /// The camera update is applied at once through MoveCamera in this stub, unlike the Maps
        /// SDK, which animates the camera over time before the idle listener fires.
        /// </summary>
        public void AnimateCamera(CameraUpdate update) => MoveCamera(update);
        void NotifyIdle() => AndroidHost.Post(() => { _idle?.OnCameraIdle(); CameraIdle?.Invoke(this, EventArgs.Empty); });
        public void SetOnCameraIdleListener(IOnCameraIdleListener listener) => _idle = listener;
        public void SetOnMarkerClickListener(IOnMarkerClickListener listener) => _markerClick = listener;

        public interface IOnCameraIdleListener { void OnCameraIdle(); }
        public interface IOnMarkerClickListener { }
        public class MapClickEventArgs : EventArgs { }
    }

    public class MapView : FrameLayout
    {
        readonly GoogleMap _map = new GoogleMap();
        bool _created;
        public MapView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void GetMapAsync(IOnMapReadyCallback callback) => AndroidHost.Post(() => callback.OnMapReady(_map));
        public void OnCreate(Bundle savedInstanceState) => _created = true;
        public void OnResume() { }
        public void OnPause() { }
        public void OnDestroy() => _created = false;
        public void OnLowMemory() { }
        public void OnSaveInstanceState(Bundle outState) { }
    }

    public class SupportMapFragment : AndroidX.Fragment.App.Fragment
    {
        public SupportMapFragment() { }
        /// <summary>
        /// Returns an empty FrameLayout with no map in it, unlike the Maps SDK fragment, which
        /// creates its map view here.
        /// </summary>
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
        public bool AddItems(System.Collections.ICollection items) { _items.AddRange(items.Cast<IClusterItem>()); return true; }
        public void ClearItems() => _items.Clear();
        /// <summary>
        /// Groups items whose latitude and longitude match after rounding to two decimals, so
        /// 52.1234 and 52.1249 share a cluster. The Maps Utils library instead groups items by
        /// their distance on screen at the current zoom and then renders the clusters.
        /// </summary>
        public void Cluster()
        {
            Clusters = _items.GroupBy(i => (Math.Round(i.Position.Latitude, 2), Math.Round(i.Position.Longitude, 2)))
                .Select(g => (ICluster)new StaticCluster(g.First().Position, g.ToList())).ToList();
        }
        public void SetOnClusterClickListener(IOnClusterClickListener listener) => _clusterClick = listener;
        public void SetOnClusterItemClickListener(IOnClusterItemClickListener listener) => _itemClick = listener;
        public void OnCameraIdle() => Cluster();

        public interface IOnClusterClickListener { bool OnClusterClick(ICluster cluster); }
        public interface IOnClusterItemClickListener { bool OnClusterItemClick(Java.Lang.Object item); }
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
        public int MinClusterSize { get; set; } = 4;
    }
}

namespace Com.Google.Maps.Android.UI
{
    public class IconGenerator : Java.Lang.Object
    {
        public IconGenerator(Context context) { }
        /// <summary>
        /// Returns a blank bitmap whose size is based only on the text length: eight characters
        /// give 64x48. The Maps Utils generator draws the text on its background.
        /// </summary>
        public Bitmap MakeIcon(string text) => Bitmap.CreateBitmap(Math.Max(48, (text?.Length ?? 0) * 8), 48, Bitmap.Config.Argb8888);
        public void SetBackground(global::Android.Graphics.Drawables.Drawable background) { }
        public void SetContentPadding(int left, int top, int right, int bottom) { }
        public void SetTextAppearance(Context context, int resid) { }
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
            internal static LottieComposition FromJson(string json)
            {
                try
                {
                    using var doc = System.Text.Json.JsonDocument.Parse(json);
                    var r = doc.RootElement;
                    float ip = r.TryGetProperty("ip", out var a) ? a.GetSingle() : 0, op = r.TryGetProperty("op", out var b) ? b.GetSingle() : 60, fr = r.TryGetProperty("fr", out var c) ? c.GetSingle() : 60;
                    // Gives the same duration as Lottie, (op - ip) / fr seconds in milliseconds,
                    // so ip 0, op 90 and fr 30 give 3000. Missing keys fall back to 0, 60 and 60,
                    // and unparsable JSON gives 1000.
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
        public LottieComposition Composition { get => _composition; set => _composition = value; }
        public long Duration => (long)(_composition?.Duration ?? 0);
        public bool IsAnimating { get; private set; }
        public float Progress { get; set; }
        public float Speed { get; set; } = 1f;
        public int RepeatCount { get; set; }
        public string AnimationName { get; private set; }
        public event EventHandler AnimationEnd;
        public event EventHandler AnimationStart;
        readonly List<global::Android.Animation.Animator.IAnimatorListener> _listeners = new List<global::Android.Animation.Animator.IAnimatorListener>();
        /// <summary>
        /// Only the resource's entry name is kept, and the duration is fixed at 1000 ms without
        /// reading the file, unlike Lottie, which parses the raw resource.
        /// </summary>
        public void SetAnimation(int rawRes) { AnimationName = AndroidHost.Resources.GetEntryName(rawRes); _composition = new LottieComposition(1000f); }
        public void Loop(bool loop) => RepeatCount = loop ? -1 : 0;
        /// <summary>Plays: a looping animation stays "animating"; otherwise it ends (progress 1) on the next turn of the main looper.</summary>
        public void PlayAnimation()
        {
            IsAnimating = true;
            foreach (var l in _listeners.ToList()) l.OnAnimationStart(null);
            AnimationStart?.Invoke(this, EventArgs.Empty);
            if (RepeatCount != 0) return;
            // The animation ends on the next turn of the looper whatever its duration, unlike
            // Lottie, which runs for the composition's length. Listeners receive null in place of
            // the animator here.
            AndroidHost.Post(() =>
            {
                if (!IsAnimating) return;
                IsAnimating = false; Progress = 1f;
                foreach (var l in _listeners.ToList()) l.OnAnimationEnd(null);
                AnimationEnd?.Invoke(this, EventArgs.Empty);
            });
        }
        /// <summary>
        /// Only clears the flag, so a pending end is skipped and the animation never ends. Lottie
        /// pauses at the current progress and can resume from there.
        /// </summary>
        public void PauseAnimation() => IsAnimating = false;
        public void CancelAnimation() { if (!IsAnimating) return; IsAnimating = false; foreach (var l in _listeners.ToList()) l.OnAnimationCancel(null); }
    }
}

namespace Org.Json
{
    public class JSONObject : Java.Lang.Object
    {
        public string Json { get; }
        /// <summary>
        /// Json is never set, so this returns null, unlike org.json, where an empty object prints
        /// as "{}".
        /// </summary>
        public override string ToString() => Json;
    }
}
