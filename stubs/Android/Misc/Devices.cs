// Stands in for the device parts of Mono.Android: Android.Net.Uri (a parsed URI), Android.Webkit (WebView keeps the
// URL/HTML it was given and reports page start/finish to its client), Android.Hardware.Camera2 (a plain camera: one
// facing back with a flash, one facing front; each still capture delivers a blank placeholder JPEG of its reader's
// size), Android.Locations (no fix unless one is set), Android.Media (ImageReader hands on the captured images),
// Android.Provider.Settings, Android.Renderscripts (no-op blur).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object, IParcelable
    {
        public int DescribeContents() => 0;
        public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags) => dest.WriteString(ToString());
        public abstract string Scheme { get; }
        public abstract string Path { get; }
        public abstract string Host { get; }
        public abstract string Query { get; }
        public abstract string Fragment { get; }
        public abstract ICollection<string> QueryParameterNames { get; }
        /// <summary>
        /// A null string is read as an empty URI here, unlike Android, whose Uri.parse throws on
        /// null.
        /// </summary>
        public static Uri Parse(string uriString) => new StringUri(uriString);

        sealed class StringUri : Uri
        {
            readonly string _s;
            readonly System.Uri _u;
            public StringUri(string s)
            {
                _s = s ?? "";
                System.Uri.TryCreate(_s, UriKind.Absolute, out _u);
            }
            public override string Scheme => _u?.Scheme ?? (_s.Contains(':') ? _s.Substring(0, _s.IndexOf(':')) : null);
            /// <summary>
            /// A string that is not an absolute URI gives itself whole as its path here, query and
            /// fragment included, unlike Android, which returns only the path part.
            /// </summary>
            public override string Path => _u == null ? _s : _u.IsFile ? _u.LocalPath : System.Uri.UnescapeDataString(_u.AbsolutePath);
            public override string Host => _u?.Host;
            public override string Query => _u == null || _u.Query.Length == 0 ? null : System.Uri.UnescapeDataString(_u.Query.Substring(1));
            /// <summary>
            /// The fragment comes back still percent-encoded here, unlike Android's getFragment,
            /// which decodes it.
            /// </summary>
            public override string Fragment => _u == null || _u.Fragment.Length == 0 ? null : _u.Fragment.Substring(1);
            Dictionary<string, string> Params()
            {
                var d = new Dictionary<string, string>();
                if (_u == null || _u.Query.Length <= 1) return d;
                foreach (var part in _u.Query.Substring(1).Split('&'))
                {
                    var kv = part.Split('=', 2);
                    var k = System.Uri.UnescapeDataString(kv[0].Replace('+', ' '));
                    if (!d.ContainsKey(k)) d[k] = kv.Length > 1 ? System.Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
                }
                return d;
            }
            public override ICollection<string> QueryParameterNames => Params().Keys;
            public override string ToString() => _s;
            public override bool Equals(object obj) => obj is Uri u && u.ToString() == _s;
            public override int GetHashCode() => _s.GetHashCode();
        }
    }
}

namespace Android.Webkit
{
    public interface IValueCallback { void OnReceiveValue(Java.Lang.Object value); }
    public interface IWebResourceRequest { Android.Net.Uri Url { get; } string Method { get; } }

    public class WebResourceError : Java.Lang.Object
    {
        public ClientError ErrorCode { get; }
        public string Description { get; }
    }

    public enum ClientError { Unknown = -1, HostLookup = -2, Connect = -6, Timeout = -8, FileNotFound = -14 }

    public sealed class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DisplayZoomControls { get; set; }
        public bool LoadWithOverviewMode { get; set; }
        public string DefaultTextEncodingName { get; set; }
        public bool SupportZoom { get; private set; }
        public void SetSupportZoom(bool support) => SupportZoom = support;
    }

    public class WebViewClient : Java.Lang.Object
    {
        public WebViewClient() { }
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) { }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public WebChromeClient() { }
        public virtual void OnProgressChanged(WebView view, int newProgress) { }
        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;
        public abstract class FileChooserParams : Java.Lang.Object
        {
            public abstract FileChooserMode Mode { get; }
        }
    }

    public enum FileChooserMode { Open = 0, OpenMultiple = 1, Save = 3 }

    /// <summary>A web view: keeps what it was asked to load and reports page start/finish to its client (no rendering, no network).</summary>
    public class WebView : Android.Widget.AbsoluteLayout
    {
        WebViewClient _client = new WebViewClient();
        WebChromeClient _chrome;
        readonly Stack<string> _history = new Stack<string>();
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        public string LoadedData { get; private set; }
        public string Title { get; private set; }
        public int Progress { get; private set; }
        public void SetWebViewClient(WebViewClient client) => _client = client ?? new WebViewClient();
        public void SetWebChromeClient(WebChromeClient client) => _chrome = client;
        public void LoadUrl(string url) => Load(url, null);
        public void LoadData(string data, string mimeType, string encoding) => Load("data:" + mimeType, data);
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) => Load(baseUrl ?? "about:blank", data);
        void Load(string url, string data)
        {
            // a javascript: URL runs in the page shown: no navigation
            if (url != null && url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase)) return;
            if (Url != null) _history.Push(Url);
            Url = url; LoadedData = data; Progress = 0;
            AndroidHost.Post(() =>
            {
                if (Url != url) return;
                _client.OnPageStarted(this, url, null);
                Progress = 100;
                _chrome?.OnProgressChanged(this, 100);
                _client.OnPageFinished(this, url);
            });
        }
    }

}

namespace Android.Hardware.Camera2
{
    using Android.Hardware.Camera2.Params;

    public class CameraAccessException : Android.Util.AndroidException { public CameraAccessException() { } public CameraAccessException(string message) : base(message) { } }

    public abstract class CameraMetadata : Java.Lang.Object { }

    public sealed class CameraCharacteristics : CameraMetadata
    {
        public sealed class Key : Java.Lang.Object { internal Key(string name) { Name = name; } public new string Name { get; } }
        public static Key LensFacing { get; } = new Key("android.lens.facing");
        public static Key SensorOrientation { get; } = new Key("android.sensor.orientation");
        public static Key FlashInfoAvailable { get; } = new Key("android.flash.info.available");
        public static Key ScalerStreamConfigurationMap { get; } = new Key("android.scaler.streamConfigurationMap");
        readonly Dictionary<Key, Java.Lang.Object> _values;
        internal CameraCharacteristics(Dictionary<Key, Java.Lang.Object> values) { _values = values; }
        public Java.Lang.Object Get(Key key) => _values.TryGetValue(key, out var v) ? v : null;
    }

    public class CaptureRequest : CameraMetadata
    {
        public sealed class Key : Java.Lang.Object { internal Key(string name) { Name = name; } public new string Name { get; } }
        public static Key ControlAeMode { get; } = new Key("android.control.aeMode");
        public static Key ControlAfMode { get; } = new Key("android.control.afMode");
        public static Key ControlAePrecaptureTrigger { get; } = new Key("android.control.aePrecaptureTrigger");
        public static Key JpegOrientation { get; } = new Key("android.jpeg.orientation");

        public sealed class Builder : Java.Lang.Object
        {
            readonly Dictionary<Key, Java.Lang.Object> _values = new Dictionary<Key, Java.Lang.Object>();
            readonly HashSet<Android.Views.Surface> _targets = new HashSet<Android.Views.Surface>();
            public void AddTarget(Android.Views.Surface outputTarget) => _targets.Add(outputTarget);
            public void Set(Key key, Java.Lang.Object value) => _values[key] = value;
            /// <summary>
            /// Values given to Set are not carried into the built request, unlike Android, which
            /// keeps them. Only the targets reach the CaptureRequest.
            /// </summary>
            public CaptureRequest Build() => new CaptureRequest { Targets = _targets.ToList() };
        }

        internal IList<Android.Views.Surface> Targets { get; private set; } = new List<Android.Views.Surface>();
    }

    public class CaptureResult : CameraMetadata
    {
        public sealed class Key : Java.Lang.Object { internal Key(string name) { Name = name; } public new string Name { get; } }
        public static Key ControlAeState { get; } = new Key("android.control.aeState");
        public static Key ControlAfState { get; } = new Key("android.control.afState");
        /// <summary>
        /// Every key gives null here, unlike Android, whose capture results report the camera's
        /// current autoexposure and autofocus states.
        /// </summary>
        public Java.Lang.Object Get(Key key) => null;
    }

    public sealed class TotalCaptureResult : CaptureResult { }

    public enum CameraTemplate { Preview = 1, StillCapture = 2, Record = 3 }
    public enum ControlAEMode { Off = 0, On = 1, OnAutoFlash = 2, OnAlwaysFlash = 3 }
    public enum ControlAEPrecaptureTrigger { Idle = 0, Start = 1, Cancel = 2 }
    public enum ControlAEState { Inactive = 0, Searching = 1, Converged = 2, Locked = 3, FlashRequired = 4, Precapture = 5 }
    public enum ControlAFMode { Off = 0, Auto = 1, ContinuousVideo = 3, ContinuousPicture = 4 }
    public enum ControlAFState { Inactive = 0, PassiveScan = 1, PassiveFocused = 2, ActiveScan = 3, FocusedLocked = 4, NotFocusedLocked = 5 }
    public enum LensFacing { Front = 0, Back = 1, External = 2 }

    public abstract class CameraDevice : Java.Lang.Object
    {
        public abstract string Id { get; }
        public abstract void Close();
        public abstract CaptureRequest.Builder CreateCaptureRequest(CameraTemplate templateType);
        public abstract void CreateCaptureSession(IList<Android.Views.Surface> outputs, CameraCaptureSession.StateCallback callback, Handler handler);

        public abstract class StateCallback : Java.Lang.Object
        {
            protected StateCallback() { }
            public virtual void OnClosed(CameraDevice camera) { }
            public abstract void OnDisconnected(CameraDevice camera);
            public abstract void OnError(CameraDevice camera, CameraError error);
            public abstract void OnOpened(CameraDevice camera);
        }
    }

    public enum CameraError { CameraInUse = 1, MaxCamerasInUse = 2, CameraDisabled = 3, CameraDevice = 4, CameraService = 5 }

    public abstract class CameraCaptureSession : Java.Lang.Object
    {
        public abstract int Capture(CaptureRequest request, CaptureCallback listener, Handler handler);
        public abstract int SetRepeatingRequest(CaptureRequest request, CaptureCallback listener, Handler handler);
        public abstract void StopRepeating();
        public abstract void Close();

        public abstract class CaptureCallback : Java.Lang.Object
        {
            protected CaptureCallback() { }
            public virtual void OnCaptureCompleted(CameraCaptureSession session, CaptureRequest request, TotalCaptureResult result) { }
            public virtual void OnCaptureProgressed(CameraCaptureSession session, CaptureRequest request, CaptureResult partialResult) { }
        }

        public abstract class StateCallback : Java.Lang.Object
        {
            protected StateCallback() { }
            public abstract void OnConfigured(CameraCaptureSession session);
            public abstract void OnConfigureFailed(CameraCaptureSession session);
        }
    }

    /// <summary>
    /// The host's cameras: "0" faces back (with a flash), "1" faces front. Opening succeeds; callbacks run on the
    /// given handler's looper (the calling thread's, or the main one, without a handler).
    /// </summary>
    public sealed class CameraManager : Java.Lang.Object
    {
        internal static readonly Size[] OutputSizes = { new Size(1920, 1080), new Size(1280, 720), new Size(640, 480) };

        public string[] GetCameraIdList() => new[] { "0", "1" };

        public CameraCharacteristics GetCameraCharacteristics(string cameraId)
        {
            if (cameraId != "0" && cameraId != "1") throw new CameraAccessException("no camera " + cameraId);
            var back = cameraId == "0";
            return new CameraCharacteristics(new Dictionary<CameraCharacteristics.Key, Java.Lang.Object>
            {
                [CameraCharacteristics.LensFacing] = Java.Lang.Integer.ValueOf((int)(back ? LensFacing.Back : LensFacing.Front)),
                [CameraCharacteristics.FlashInfoAvailable] = Java.Lang.Boolean.ValueOf(back),
                [CameraCharacteristics.SensorOrientation] = Java.Lang.Integer.ValueOf(back ? 90 : 270),
                [CameraCharacteristics.ScalerStreamConfigurationMap] = new StreamConfigurationMap(OutputSizes)
            });
        }

        public void OpenCamera(string cameraId, CameraDevice.StateCallback callback, Handler handler)
        {
            if (cameraId != "0" && cameraId != "1") throw new CameraAccessException("no camera " + cameraId);
            AndroidHost.Trace("camera: " + cameraId + (cameraId == "0" ? " (back)" : " (front)"));
            var device = new HostCameraDevice(cameraId, callback, handler);
            HostCameraDevice.Run(handler, () => callback.OnOpened(device));
        }
    }

    /// <summary>An opened camera: its sessions take capture requests; a still capture aimed at an image reader's surface hands the reader a blank JPEG.</summary>
    sealed class HostCameraDevice : CameraDevice
    {
        readonly CameraDevice.StateCallback _callback;
        readonly Handler _handler;
        bool _closed;
        internal HostCameraDevice(string id, CameraDevice.StateCallback callback, Handler handler) { Id = id; _callback = callback; _handler = handler; }
        public override string Id { get; }

        internal static void Run(Handler handler, Action action)
        {
            if (handler != null) handler.Post(action);
            else (Looper.MyLooper() ?? Looper.MainLooper).Enqueue(action, 0);
        }

        public override void Close()
        {
            if (_closed) return;
            _closed = true;
            Run(_handler, () => _callback.OnClosed(this));
        }

        /// <summary>
        /// The template is ignored and the builder starts empty, unlike Android, which prefills it
        /// with the template's default settings.
        /// </summary>
        public override CaptureRequest.Builder CreateCaptureRequest(CameraTemplate templateType) => new CaptureRequest.Builder();

        public override void CreateCaptureSession(IList<Android.Views.Surface> outputs, CameraCaptureSession.StateCallback callback, Handler handler)
        {
            var session = new Session(this, outputs.ToList());
            Run(handler, () => callback.OnConfigured(session));
        }

        sealed class Session : CameraCaptureSession
        {
            readonly HostCameraDevice _device;
            readonly List<Android.Views.Surface> _outputs;
            int _sequence;
            bool _closed;
            public Session(HostCameraDevice device, List<Android.Views.Surface> outputs) { _device = device; _outputs = outputs; }

            public override int Capture(CaptureRequest request, CaptureCallback listener, Handler handler)
            {
                if (_closed || _device._closed) throw new InvalidOperationException("The capture session has been closed");
                foreach (var target in request.Targets.Where(_outputs.Contains))
                    target.Reader?.Deliver();
                if (listener != null) Run(handler, () => listener.OnCaptureCompleted(this, request, new TotalCaptureResult()));
                return ++_sequence;
            }

            // the preview shows nothing here: a repeating request produces no frames
            public override int SetRepeatingRequest(CaptureRequest request, CaptureCallback listener, Handler handler) => ++_sequence;
            public override void StopRepeating() { }
            public override void Close() => _closed = true;
        }
    }
}

namespace Android.Hardware.Camera2.Params
{
    public sealed class StreamConfigurationMap : Java.Lang.Object
    {
        readonly Size[] _sizes;
        internal StreamConfigurationMap(Size[] sizes) { _sizes = sizes; }
        /// <summary>
        /// The format is ignored, so every format gets the same three sizes. Android gives sizes
        /// per format, and null for a format the camera does not support.
        /// </summary>
        public Size[] GetOutputSizes(int format) => _sizes.ToArray();
        public Size[] GetOutputSizes(Java.Lang.Class klass) => _sizes.ToArray();
    }
}

namespace Android.Media
{
    public enum Orientation { Undefined = 0, Normal = 1, FlipHorizontal = 2, Rotate180 = 3, FlipVertical = 4, Transpose = 5, Rotate90 = 6, Transverse = 7, Rotate270 = 8 }

    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        readonly int _orientation;
        // SkiaSharp reads the image's EXIF orientation (1 = normal, as without the tag)
        public ExifInterface(string filename) { using var codec = SkiaSharp.SKCodec.Create(filename); _orientation = codec == null ? 0 : (int)codec.EncodedOrigin; }
        /// <summary>
        /// Only the orientation tag is read, and a normal orientation of 1 also gives the default.
        /// Android returns the value stored for any tag, 1 included.
        /// </summary>
        public int GetAttributeInt(string tag, int defaultValue) => tag == TagOrientation && _orientation > 1 ? _orientation : defaultValue;
    }

    /// <summary>A captured image: one plane holding its encoded bytes (a JPEG).</summary>
    public class Image : Java.Lang.Object
    {
        readonly byte[] _data;
        internal Image(int width, int height, byte[] data) { Width = width; Height = height; _data = data; }
        public abstract class Plane : Java.Lang.Object { public abstract Java.Nio.ByteBuffer Buffer { get; } }
        sealed class BytesPlane : Plane { internal byte[] Data; public override Java.Nio.ByteBuffer Buffer => Java.Nio.ByteBuffer.Wrap(Data); }
        public int Width { get; }
        public int Height { get; }
        public Plane[] GetPlanes() => new Plane[] { new BytesPlane { Data = _data } };
        public void Close() { }
    }

    /// <summary>Receives what a camera captures into its surface: keeps up to maxImages images and tells its listener on its handler.</summary>
    public class ImageReader : Java.Lang.Object
    {
        readonly Queue<Image> _images = new Queue<Image>();
        readonly int _maxImages;
        readonly ImageFormatType _format;
        IOnImageAvailableListener _listener;
        Handler _handler;
        ImageReader(int w, int h, ImageFormatType format, int maxImages) { Width = w; Height = h; _format = format; _maxImages = maxImages; Surface = new Android.Views.Surface(this); }
        public int Width { get; }
        public int Height { get; }
        public Android.Views.Surface Surface { get; }
        public static ImageReader NewInstance(int width, int height, ImageFormatType format, int maxImages) => new ImageReader(width, height, format, maxImages);
        public void SetOnImageAvailableListener(IOnImageAvailableListener listener, Handler handler) { _listener = listener; _handler = handler; }

        /// <summary>A capture into this reader: a blank placeholder image of the reader's size (missing art is blank).</summary>
        internal void Deliver()
        {
            lock (_images)
            {
                if (_images.Count >= _maxImages) return; // the reader is full: the frame is dropped
                _images.Enqueue(new Image(Width, Height, BlankImage.Encode(Width, Height, _format == ImageFormatType.Jpeg ? Bitmap.CompressFormat.Jpeg : Bitmap.CompressFormat.Png, 90)));
            }
            var listener = _listener;
            if (listener != null) Android.Hardware.Camera2.HostCameraDevice.Run(_handler, () => listener.OnImageAvailable(this));
        }

        /// <summary>
        /// The maxImages limit counts only images waiting in the queue. Images already acquired are
        /// not counted, unlike Android, which throws once maxImages images are acquired and not yet
        /// closed.
        /// </summary>
        public Image AcquireNextImage() { lock (_images) return _images.Count > 0 ? _images.Dequeue() : null; }
        public void Close() { lock (_images) _images.Clear(); _listener = null; }
        public interface IOnImageAvailableListener { void OnImageAvailable(ImageReader reader); }
    }

}

namespace Java.Nio
{
    public class ByteBuffer : Java.Lang.Object
    {
        readonly byte[] _data;
        /// <summary>
        /// A null array becomes an empty buffer here, unlike Java, whose ByteBuffer.wrap throws on
        /// null.
        /// </summary>
        public ByteBuffer(byte[] data) { _data = data ?? new byte[0]; }
        public int Capacity() => _data.Length;
        /// <summary>
        /// The buffer has no position in this stub: each call copies from the start and stops at
        /// the shorter length. Java's get copies from the current position, advances it, and throws
        /// BufferUnderflowException when fewer bytes remain than the destination holds.
        /// </summary>
        public ByteBuffer Get(byte[] dst) { Array.Copy(_data, dst, Math.Min(dst.Length, _data.Length)); return this; }
        public static ByteBuffer Wrap(byte[] array) => new ByteBuffer(array);
    }
}

namespace Android.Locations
{
    public enum Accuracy { NoRequirement = 0, Fine = 1, Coarse = 2, High = 3, Medium = 2, Low = 1 }
    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

    public class Location : Java.Lang.Object
    {
        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public long Time { get; set; }
    }

    public class Address : Java.Lang.Object
    {
        public string Locality { get; set; }
        public string PostalCode { get; set; }
        public string Thoroughfare { get; set; }
        public string CountryName { get; set; }
        public string CountryCode { get; set; }
        public string AdminArea { get; set; }
        public string FeatureName { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class Criteria : Java.Lang.Object
    {
        public Criteria() { }
        public Accuracy Accuracy { get; set; }
    }

    /// <summary>Geocoding: answers from the addresses a test adds (LocationManager.KnownAddresses), else none.</summary>
    public sealed class Geocoder : Java.Lang.Object
    {
        public Geocoder(Context context) { }
        public Geocoder(Context context, Java.Util.Locale locale) { }
        public IList<Address> GetFromLocation(double latitude, double longitude, int maxResults) =>
            LocationManager.KnownAddresses.OrderBy(a => Math.Abs(a.Latitude - latitude) + Math.Abs(a.Longitude - longitude)).Take(maxResults).ToList();
        public Task<IList<Address>> GetFromLocationAsync(double latitude, double longitude, int maxResults) => Task.FromResult(GetFromLocation(latitude, longitude, maxResults));
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    /// <summary>No GPS here: the last known location is the one a test sets (LocationManager.CurrentLocation), else none.</summary>
    public class LocationManager : Java.Lang.Object
    {
        public const string PassiveProvider = "passive";
        public static Location CurrentLocation { get; set; }
        public static List<Address> KnownAddresses { get; } = new List<Address>();
        readonly List<ILocationListener> _listeners = new List<ILocationListener>();
        public IList<string> GetProviders(bool enabledOnly) => new List<string> { PassiveProvider };
        public Location GetLastKnownLocation(string provider) => CurrentLocation;
        /// <summary>
        /// The looper is ignored and the fix is posted through AndroidHost. With no
        /// CurrentLocation, the listener is never called, whereas Android would wait for a real
        /// fix.
        /// </summary>
        public void RequestSingleUpdate(string provider, ILocationListener listener, Looper looper)
        {
            if (CurrentLocation != null) AndroidHost.Post(() => listener.OnLocationChanged(CurrentLocation));
        }
        public void RemoveUpdates(ILocationListener listener) => _listeners.Remove(listener);
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public class NameValueTable : Java.Lang.Object { }

        public sealed class Secure : NameValueTable
        {
            public const string AndroidId = "android_id";
            /// <summary>android_id: a stable id of this host's data folder (stored once under MELTAVO_DATA_DIR).</summary>
            public static string GetString(ContentResolver resolver, string name)
            {
                // Only android_id has a value here; every other name gives null, unlike Android,
                // which stores other secure settings.
                if (name != AndroidId) return null;
                var file = global::System.IO.Path.Combine(AndroidHost.DataDirectory, "android_id");
                if (!global::System.IO.File.Exists(file)) global::System.IO.File.WriteAllText(file, Guid.NewGuid().ToString("N").Substring(0, 16));
                return global::System.IO.File.ReadAllText(file).Trim();
            }
        }

        public sealed class System : NameValueTable
        {
        }
    }

}

namespace Android.Renderscripts
{
    public class BaseObj : Java.Lang.Object { }
    public class RenderScript : BaseObj { public static RenderScript Create(Context ctx) => new RenderScript(); }
    public class Element : BaseObj { public static Element U8_4(RenderScript rs) => new Element(); }
    public class Type : BaseObj { }
    [Flags] public enum AllocationUsage { Script = 1, GraphicsTexture = 2, Shared = 128 }
    public class Allocation : BaseObj
    {
        Bitmap _bitmap;
        public Type Type { get; } = new Type();
        public enum MipmapControl { MipmapNone = 0, MipmapFull = 1, MipmapOnSyncToTexture = 2 }
        public static Allocation CreateFromBitmap(RenderScript rs, Bitmap b, MipmapControl mips, AllocationUsage usage) => new Allocation { _bitmap = b };
        public static Allocation CreateTyped(RenderScript rs, Type type) => new Allocation();
        /// <summary>
        /// The bitmap is left unchanged, unlike Android, which writes the allocation's pixels into
        /// it. Together with the empty blur methods below, this means a blur leaves the output as
        /// it was.
        /// </summary>
        public void CopyTo(Bitmap b) { }
    }
    public class Script : BaseObj { }
    public class ScriptIntrinsic : Script { }
    public sealed class ScriptIntrinsicBlur : ScriptIntrinsic
    {
        public static ScriptIntrinsicBlur Create(RenderScript rs, Element e) => new ScriptIntrinsicBlur();
        public void SetRadius(float radius) { }
        public void SetInput(Allocation ain) { }
        public void ForEach(Allocation aout) { }
    }
}
