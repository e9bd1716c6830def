// Stands in for Mono.Android's Android.Util: Log (to the console), IAttributeSet (a layout element's attributes),
// TypedValue, DisplayMetrics, Size, SparseIntArray.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Android.Util
{
    public static class Log
    {
        static void Write(string level, string tag, string msg) { lock (Console.Out) Console.WriteLine(level + "/" + tag + ": " + msg); }
        /// <summary>
        /// Each level writes one line to the console and gives 0, whereas Android's Log methods
        /// return the number of bytes written to the log.
        /// </summary>
        public static int Verbose(string tag, string msg) { Write("V", tag, msg); return 0; }
        public static int Debug(string tag, string msg) { Write("D", tag, msg); return 0; }
        public static int Info(string tag, string msg) { Write("I", tag, msg); return 0; }
        public static int Warn(string tag, string msg) { Write("W", tag, msg); return 0; }
        public static int Error(string tag, string msg) { Write("E", tag, msg); return 0; }
    }

    public class AndroidException : Java.Lang.Exception
    {
        public AndroidException() { }
        public AndroidException(string message) : base(message) { }
    }

    public interface IAttributeSet
    {
        string GetAttributeValue(string namespaceUri, string name);
        string PositionDescription { get; }
    }

    /// <summary>The attributes of one layout XML element. Names: "android:x" for the android namespace, plain for the app's.</summary>
    public class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        public const string AndroidNamespace = "http://schemas.android.com/apk/res/android";
        readonly List<(string ns, string name, string value)> _attrs = new List<(string, string, string)>();

        public XmlAttributeSet(XElement element, string file = null)
        {
            Element = element;
            ElementName = element.Name.LocalName;
            foreach (var a in element.Attributes())
            {
                if (a.IsNamespaceDeclaration) continue;
                _attrs.Add((a.Name.NamespaceName, a.Name.LocalName, a.Value));
            }
            PositionDescription = (file ?? "layout") + ": <" + ElementName + ">";
        }

        public XElement Element { get; }
        public string ElementName { get; }

        /// <summary>Value by name: "android:x" matches the android namespace, "x" matches any other (app) namespace first, then android.</summary>
        public string Find(string name)
        {
            if (name == null) return null;
            if (name.StartsWith("android:"))
            {
                var local = name.Substring(8);
                return _attrs.Where(a => a.ns == AndroidNamespace && a.name == local).Select(a => a.value).FirstOrDefault();
            }
            return _attrs.Where(a => a.ns != AndroidNamespace && a.name == name).Select(a => a.value).FirstOrDefault();
        }

        /// <summary>An android: attribute's value.</summary>
        public string Android(string name) => Find("android:" + name);

        public string GetAttributeValue(string namespaceUri, string name) =>
            _attrs.Where(a => a.name == name && (namespaceUri == null || a.ns == namespaceUri)).Select(a => a.value).FirstOrDefault();
        public string PositionDescription { get; }
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5, Dp = 1 }

    public enum DataType
    {
        Null = 0, Reference = 1, Attribute = 2, String = 3, Float = 4, Dimension = 5, Fraction = 6, FirstInt = 16, IntDec = 16, IntHex = 17,
        IntBoolean = 18, FirstColorInt = 28, IntColorArgb8 = 28, IntColorRgb8 = 29, IntColorArgb4 = 30, IntColorRgb4 = 31, LastColorInt = 31, LastInt = 31,
    }

    public class TypedValue : Java.Lang.Object
    {
        public TypedValue() { }
        public DataType Type { get; set; }
        public int Data { get; set; }
        public int ResourceId { get; set; }
        public string String { get; set; }
        public float Density { get; set; }

        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            // A null metrics falls back to the host's current metrics here, where Android
            // dereferences it for every unit but pixels.
            metrics ??= DisplayMetrics.Current();
            // An unknown unit gives the value unchanged in this stub, unlike Android, which
            // returns 0.
            return unit switch
            {
                ComplexUnitType.Px => value,
                ComplexUnitType.Dip => value * metrics.Density,
                ComplexUnitType.Sp => value * metrics.ScaledDensity,
                ComplexUnitType.Pt => value * metrics.Xdpi / 72f,
                ComplexUnitType.In => value * metrics.Xdpi,
                ComplexUnitType.Mm => value * metrics.Xdpi / 25.4f,
                _ => value,
            };
        }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public DisplayMetrics() { }
        /// <summary>
        /// ScaledDensity copies Density, so any font scale is ignored, and both dpi values are 160
        /// × density rather than a measured screen dpi.
        /// </summary>
        internal static DisplayMetrics Current() => new DisplayMetrics
        {
            Density = AndroidHost.Density, ScaledDensity = AndroidHost.Density, DensityDpi = (DisplayMetricsDensity)(int)(160 * AndroidHost.Density),
            WidthPixels = AndroidHost.ScreenWidthPixels, HeightPixels = AndroidHost.ScreenHeightPixels, Xdpi = 160 * AndroidHost.Density, Ydpi = 160 * AndroidHost.Density,
        };
        public float Density { get; set; }
        public float ScaledDensity { get; set; }
        public DisplayMetricsDensity DensityDpi { get; set; }
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Xdpi { get; set; }
        public float Ydpi { get; set; }
        public void SetTo(DisplayMetrics o) { Density = o.Density; ScaledDensity = o.ScaledDensity; DensityDpi = o.DensityDpi; WidthPixels = o.WidthPixels; HeightPixels = o.HeightPixels; Xdpi = o.Xdpi; Ydpi = o.Ydpi; }
    }

    public enum DisplayMetricsDensity { Low = 120, Medium = 160, Default = 160, High = 240, Xhigh = 320, Xxhigh = 480, Xxxhigh = 640 }

    public sealed class Size : Java.Lang.Object
    {
        public Size(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }
        public override string ToString() => Width + "x" + Height;
    }

    public class SparseIntArray : Java.Lang.Object
    {
        readonly SortedDictionary<int, int> _map = new SortedDictionary<int, int>();
        public SparseIntArray() { }
        public void Append(int key, int value) => _map[key] = value;
        public int Get(int key) => _map.TryGetValue(key, out var v) ? v : 0;
    }
}
