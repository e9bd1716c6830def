// Stands in for Mono.Android's Android.Content.Res and Android.Content.PM: Resources answering from the project's
// Resources/values (colours, dimensions, strings, integers, styles), TypedArray answering from a layout element's
// attributes then its style then defaults, ColorStateList, Configuration; PackageManager with the manifest's meta-data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Content.Res
{
    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2, Square = 3, Horizontal = 0, Vertical = 1 }

    public sealed class Configuration : Java.Lang.Object
    {
        public Orientation Orientation { get; set; } = Orientation.Portrait;
    }

    public class Resources : Java.Lang.Object
    {
        static Resources _system;
        public static Resources System => _system ??= new Resources();

        public Resources() { }

        static ResourceTable T => AndroidHost.Resources;

        public virtual DisplayMetrics DisplayMetrics { get; } = DisplayMetrics.Current();
        public virtual Configuration Configuration { get; } = new Configuration();

        internal Theme ThemeFor(string styleName) => new Theme(this, styleName);

        string ValueOrThrow(int id)
        {
            var v = T.GetValue(id);
            if (v == null && T.GetName(id) == null) throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            return v;
        }

        public Color GetColor(int id) => GetColor(id, null);
        public Color GetColor(int id, Theme theme)
        {
            var v = ValueOrThrow(id);
            // An unparsable value gives black and the theme is ignored; Android throws
            // NotFoundException for a resource that is not a colour.
            return ResourceTable.TryParseColor(v, out var argb) ? new Color(argb) : Color.Black;
        }

        /// <summary>
        /// An unparsable value gives 0 here; Android throws NotFoundException.
        /// </summary>
        public float GetDimension(int id) => ResourceTable.TryParseDimension(ValueOrThrow(id), out var px) ? px : 0f;
        /// <summary>
        /// A small positive size rounds up to 1: 0.3 gives (int)0.8 = 0, then 1. A small negative
        /// size stays 0 here (-0.3 gives 0), where Android returns -1.
        /// </summary>
        public int GetDimensionPixelSize(int id) { var f = GetDimension(id); var r = (int)(f + 0.5f); return r == 0 && f > 0 ? 1 : r; }
        public int GetInteger(int id) => int.TryParse(ValueOrThrow(id), NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : 0;

        public Drawable GetDrawable(int id) => GetDrawable(id, null);
        public Drawable GetDrawable(int id, Theme theme)
        {
            var name = T.GetName(id);
            if (name == null) throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            if (name.Value.type == "color" && ResourceTable.TryParseColor(T.GetValue(id), out var argb)) return new ColorDrawable(new Color(argb));
            return new PlaceholderDrawable(id, name.Value.name);
        }

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (name == null) return 0;
            var type = defType;
            var slash = name.IndexOf('/');
            if (slash >= 0) { type = name.Substring(0, slash); name = name.Substring(slash + 1); }
            var colon = name.IndexOf(':');
            if (colon >= 0) name = name.Substring(colon + 1);
            if (type != null && type.Contains(':')) type = type.Substring(type.IndexOf(':') + 1);
            if (defPackage == "android") name = "android:" + name;
            return T.GetId(type, name) != 0 ? T.GetId(type, name) : T.GetId(type, name.Replace('.', '_'));
        }

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException() { }
            public NotFoundException(string name) : base(name) { }
        }

        public sealed class Theme : Java.Lang.Object
        {
            readonly Resources _resources;
            internal Theme(Resources resources, string styleName) { _resources = resources; StyleName = styleName; }
            public Resources Resources => _resources;
            /// <summary>The style this theme applies (e.g. "AppTheme"); its items answer theme attributes.</summary>
            public string StyleName { get; private set; }
            internal Dictionary<string, string> Items => StyleName == null ? new Dictionary<string, string>() : AndroidHost.Resources.GetStyle(StyleName);

            /// <summary>Looks the attribute up in the theme's style: references give their resource id, colours/dimensions/ints their value.</summary>
            public bool ResolveAttribute(int resid, TypedValue outValue, bool resolveRefs)
            {
                // resolveRefs is not read, so a reference to a colour still comes back as the
                // colour; Android with resolveRefs false leaves it as TYPE_REFERENCE.
                var name = AndroidHost.Resources.GetEntryName(resid);
                var items = Items;
                if (name == null || outValue == null || !(items.TryGetValue(name, out var raw) || items.TryGetValue(name.StartsWith("android:") ? name.Substring(8) : "android:" + name, out raw))) return false;
                var table = AndroidHost.Resources;
                var id = raw.StartsWith("@") ? table.GetReferenceId(raw) : 0;
                var v = table.Resolve(raw);
                outValue.ResourceId = id; outValue.String = v;
                if (ResourceTable.TryParseColor(v, out var c)) { outValue.Type = DataType.IntColorArgb8; outValue.Data = c; }
                else if (id != 0 && (v == null || v.StartsWith("@"))) { outValue.Type = DataType.Reference; outValue.Data = id; }
                else if (int.TryParse(v, out var i)) { outValue.Type = DataType.IntDec; outValue.Data = i; }
                else if (v == "true" || v == "false") { outValue.Type = DataType.IntBoolean; outValue.Data = v == "true" ? 1 : 0; }
                else if (ResourceTable.TryParseDimension(v, out var px)) { outValue.Type = DataType.Dimension; outValue.Data = (int)px; }
                else { outValue.Type = DataType.String; }
                return true;
            }
        }
    }

    /// <summary>A drawable resource: blank, but knows its resource id and name.</summary>
    public class PlaceholderDrawable : Drawable
    {
        public PlaceholderDrawable(int resourceId, string name) { ResourceId = resourceId; Name = name; }
        public int ResourceId { get; }
        public string Name { get; }
        public override int IntrinsicWidth => 24;
        public override int IntrinsicHeight => 24;
        public override ConstantState GetConstantState() => new SimpleConstantState(() => new PlaceholderDrawable(ResourceId, Name));
        public override string ToString() => "Drawable(@drawable/" + Name + ")";
    }

    public class ColorStateList : Java.Lang.Object
    {
        readonly int[][] _states;
        readonly int[] _colors;

        public ColorStateList(int[][] states, int[] colors) { _states = states ?? new int[0][]; _colors = colors ?? new int[0]; }

        public static ColorStateList ValueOf(Color color) => new ColorStateList(new[] { new int[0] }, new[] { color.ToArgb() });

        /// <summary>
        /// Takes the last colour; Android takes the last entry with an empty state spec, else the
        /// first colour, so the two differ when the last entry has states.
        /// </summary>
        public int DefaultColor => _colors.Length > 0 ? _colors[_colors.Length - 1] : 0;

        public int GetColorForState(int[] stateSet, int defaultColor)
        {
            stateSet ??= new int[0];
            for (int i = 0; i < _states.Length && i < _colors.Length; i++)
            {
                var spec = _states[i];
                if (spec.All(s => s > 0 ? stateSet.Contains(s) : !stateSet.Contains(-s))) return _colors[i];
            }
            return defaultColor;
        }

        public override string ToString() => "ColorStateList{" + string.Join(",", _colors.Select(c => "#" + c.ToString("X8"))) + "}";
    }

    /// <summary>Attribute values for a styleable: from the layout element's attributes, then its style, then defStyleRes; else the caller's defaults.</summary>
    public class TypedArray : Java.Lang.Object
    {
        readonly string[] _values;
        readonly int[] _attrs;

        TypedArray(int[] attrs, string[] values) { _attrs = attrs; _values = values; }

        public Resources Resources => Resources.System;

        static ResourceTable T => AndroidHost.Resources;
        static readonly Dictionary<int[], string[]> _styleableNames = new Dictionary<int[], string[]>(ReferenceEqualityComparer.Instance);

        internal static TypedArray Obtain(Context context, IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes, Resources.Theme theme = null)
        {
            attrs ??= new int[0];
            theme ??= context?.Theme;
            var names = AttributeNames(attrs);
            var values = new string[attrs.Length];
            var style = new Dictionary<string, string>();
            // lowest first: the theme's own items, then the style the theme names for defStyleAttr (else defStyleRes), then style=
            var themeItems = theme?.Items ?? new Dictionary<string, string>();
            foreach (var kv in themeItems) style[kv.Key] = kv.Value;
            var defStyle = 0;
            if (defStyleAttr != 0) { var tv = new TypedValue(); if (theme != null && theme.ResolveAttribute(defStyleAttr, tv, true) && tv.Type == DataType.Reference) defStyle = tv.ResourceId; }
            if (defStyle == 0) defStyle = defStyleRes;
            if (defStyle != 0) foreach (var kv in T.GetStyle(defStyle)) style[kv.Key] = kv.Value;
            var styleRef = set?.GetAttributeValue(null, "style");
            if (styleRef != null) { var sid = T.GetReferenceId(styleRef); if (sid != 0) foreach (var kv in T.GetStyle(sid)) style[kv.Key] = kv.Value; }
            for (int i = 0; i < attrs.Length; i++)
            {
                var name = names[i];
                if (name == null) continue;
                string v = null;
                if (set is XmlAttributeSet xs) v = xs.Find(name);
                else if (set != null) v = set.GetAttributeValue(null, name.StartsWith("android:") ? name.Substring(8) : name);
                if (v == null && !style.TryGetValue(name, out v)) style.TryGetValue(name.StartsWith("android:") ? name.Substring(8) : "android:" + name, out v);
                values[i] = v;
            }
            return new TypedArray(attrs, values);
        }

        /// <summary>Names of the attributes of a styleable array: from the Styleable index constants when the array is one of the app's, else by id.</summary>
        static string[] AttributeNames(int[] attrs)
        {
            lock (_styleableNames)
            {
                if (_styleableNames.TryGetValue(attrs, out var cached)) return cached;
                var names = new string[attrs.Length];
                foreach (var resType in AndroidHost.ResourceTypes.Count > 0 ? AndroidHost.ResourceTypes : ManifestInfo.AllTypes().Where(t => t.Name == "Resource" && t.GetNestedType("Styleable") != null))
                {
                    var styleable = resType.GetNestedType("Styleable");
                    if (styleable == null) continue;
                    var fields = styleable.GetFields(BindingFlags.Public | BindingFlags.Static);
                    var arrayField = fields.FirstOrDefault(f => f.FieldType == typeof(int[]) && ReferenceEquals(f.GetValue(null), attrs))
                        ?? fields.FirstOrDefault(f => f.FieldType == typeof(int[]) && f.GetValue(null) is int[] a && a.SequenceEqual(attrs) && a.Length > 0);
                    if (arrayField == null) continue;
                    var prefix = arrayField.Name + "_";
                    foreach (var f in fields.Where(f => f.FieldType == typeof(int) && f.Name.StartsWith(prefix)))
                    {
                        var idx = (int)f.GetValue(null);
                        var attr = f.Name.Substring(prefix.Length);
                        if (idx >= 0 && idx < names.Length && names[idx] == null)
                            names[idx] = attr.StartsWith("android_") ? "android:" + attr.Substring(8) : attr;
                    }
                    break;
                }
                for (int i = 0; i < attrs.Length; i++)
                {
                    if (names[i] != null) continue;
                    var n = T.GetName(attrs[i]);
                    if (n != null) names[i] = n.Value.name;
                }
                _styleableNames[attrs] = names;
                return names;
            }
        }

        string Raw(int index) => index >= 0 && index < _values.Length ? _values[index] : null;
        string Resolved(int index) => T.Resolve(Raw(index));

        public bool HasValue(int index) => Raw(index) != null;

        public string GetString(int index) => Resolved(index);

        public bool GetBoolean(int index, bool defValue) { var v = Resolved(index); return v == null ? defValue : string.Equals(v, "true", StringComparison.OrdinalIgnoreCase); }

        public int GetInt(int index, int defValue)
        {
            var v = Resolved(index);
            if (v == null) return defValue;
            if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) return i;
            if (v.StartsWith("0x") && int.TryParse(v.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i)) return i;
            if (ResourceTable.TryParseColor(v, out i)) return i;
            return EnumValue(index, v, defValue);
        }

        // enum/flag attribute values written by name: look them up in the app's attrs (values/attrs.xml) when available
        int EnumValue(int index, string v, int defValue)
        {
            int result = 0; bool any = false;
            foreach (var part in v.Split('|'))
            {
                var val = AttrEnums.Lookup(index < _attrs.Length ? _attrs[index] : 0, part.Trim());
                if (val == null) return defValue;
                result |= val.Value; any = true;
            }
            return any ? result : defValue;
        }

        public int GetInteger(int index, int defValue) => GetInt(index, defValue);

        public Color GetColor(int index, int defValue) => ResourceTable.TryParseColor(Resolved(index), out var argb) ? new Color(argb) : new Color(defValue);

        /// <summary>
        /// Only a single colour value gives a list; a selector resource gives null here, while
        /// Android loads the selector's states.
        /// </summary>
        public ColorStateList GetColorStateList(int index) => ResourceTable.TryParseColor(Resolved(index), out var argb) ? ColorStateList.ValueOf(new Color(argb)) : null;

        public float GetDimension(int index, float defValue) => ResourceTable.TryParseDimension(Resolved(index), out var px) ? px : defValue;
        /// <summary>
        /// Rounds without Android's minimum of 1: 0.3px gives 0 here, 1 in Android.
        /// </summary>
        public int GetDimensionPixelSize(int index, int defValue) => ResourceTable.TryParseDimension(Resolved(index), out var px) ? (int)(px + 0.5f) : defValue;
        public int GetDimensionPixelOffset(int index, int defValue) => ResourceTable.TryParseDimension(Resolved(index), out var px) ? (int)px : defValue;

        public int GetResourceId(int index, int defValue)
        {
            var raw = Raw(index);
            if (raw == null || !raw.StartsWith("@")) return defValue;
            var id = T.GetReferenceId(raw);
            return id == 0 ? defValue : id;
        }

        public Drawable GetDrawable(int index)
        {
            var raw = Raw(index);
            if (raw == null) return null;
            var v = T.Resolve(raw);
            if (ResourceTable.TryParseColor(v, out var argb)) return new ColorDrawable(new Color(argb));
            var id = T.GetReferenceId(raw);
            return id != 0 ? new PlaceholderDrawable(id, T.GetEntryName(id)) : null;
        }

        public TypedValue PeekValue(int index)
        {
            var raw = Raw(index);
            if (raw == null) return null;
            var tv = new TypedValue { String = T.Resolve(raw) };
            if (raw.StartsWith("@")) tv.ResourceId = T.GetReferenceId(raw);
            if (ResourceTable.TryParseColor(tv.String, out var c)) { tv.Type = DataType.IntColorArgb8; tv.Data = c; }
            else if (tv.String != null && ResourceTable.TryParseDimension(tv.String, out var px) && !int.TryParse(tv.String, out _)) { tv.Type = DataType.Dimension; tv.Data = (int)px; }
            else if (int.TryParse(tv.String, out var i)) { tv.Type = DataType.IntDec; tv.Data = i; }
            else if (tv.String == "true" || tv.String == "false") { tv.Type = DataType.IntBoolean; tv.Data = tv.String == "true" ? -1 : 0; }
            else tv.Type = tv.ResourceId != 0 ? DataType.Reference : DataType.String;
            return tv;
        }

        /// <summary>
        /// Does nothing, so the array stays readable; Android returns it to a pool and throws if it
        /// is recycled twice.
        /// </summary>
        public void Recycle() { }
        protected override void Dispose(bool disposing) { }
    }

    /// <summary>enum/flag names declared in values/attrs.xml (&lt;attr name="x"&gt;&lt;enum name="a" value="1"/&gt;).</summary>
    static class AttrEnums
    {
        static Dictionary<string, Dictionary<string, int>> _map;

        internal static int? Lookup(int attrId, string name)
        {
            var attrName = AndroidHost.Resources.GetEntryName(attrId);
            if (attrName == null) return null;
            var map = Load();
            return map.TryGetValue(attrName, out var d) && d.TryGetValue(name, out var v) ? v : (int?)null;
        }

        static Dictionary<string, Dictionary<string, int>> Load()
        {
            if (_map != null) return _map;
            var map = new Dictionary<string, Dictionary<string, int>>();
            foreach (var dir in AndroidHost.EffectiveResourceDirectories())
            {
                var values = global::System.IO.Path.Combine(dir, "values");
                if (!global::System.IO.Directory.Exists(values)) continue;
                foreach (var file in global::System.IO.Directory.GetFiles(values, "*.xml"))
                {
                    try
                    {
                        foreach (var attr in global::System.Xml.Linq.XDocument.Load(file).Descendants("attr"))
                        {
                            var n = (string)attr.Attribute("name");
                            if (n == null) continue;
                            foreach (var e in attr.Elements().Where(x => x.Name.LocalName == "enum" || x.Name.LocalName == "flag"))
                            {
                                var vs = (string)e.Attribute("value");
                                int v = vs != null && vs.StartsWith("0x") ? int.Parse(vs.Substring(2), NumberStyles.HexNumber) : int.TryParse(vs, out var iv) ? iv : 0;
                                if (!map.TryGetValue(n, out var d)) map[n] = d = new Dictionary<string, int>();
                                d[(string)e.Attribute("name")] = v;
                            }
                        }
                    }
                    catch (Exception) { }
                }
            }
            return _map = map;
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5, SensorLandscape = 6, SensorPortrait = 7, FullSensor = 10, Locked = 14 }
    public enum Permission { Denied = -1, Granted = 0 }
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

    [Flags]
    public enum ConfigChanges
    {
        Mcc = 1, Mnc = 2, Locale = 4, Touchscreen = 8, Keyboard = 16, KeyboardHidden = 32, Navigation = 64, Orientation = 128,
        ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048, Density = 4096, LayoutDirection = 8192, FontScale = 1073741824,
    }

    [Flags] public enum PackageInfoFlags { None = 0, Activities = 1, MetaData = 128, Signatures = 64, Permissions = 4096 }

    public class PackageItemInfo : Java.Lang.Object
    {
        public string Name { get; set; }
        public string PackageName { get; set; }
        public Bundle MetaData { get; set; }
        /// <summary>
        /// The pm argument and the item are ignored, and every item gives the application label.
        /// </summary>
        public string LoadLabel(PackageManager pm) => AndroidHost.Manifest.ApplicationLabel;
    }

    public class ApplicationInfo : PackageItemInfo
    {
        public string DataDir { get; set; }
        /// <summary>
        /// Fixed at 33 instead of the target SDK declared in the manifest.
        /// </summary>
        public int TargetSdkVersion { get; set; } = 33;
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
        public ApplicationInfo ApplicationInfo { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        /// <summary>The application's info; MetaData holds the manifest's &lt;meta-data&gt; (values typed as Android does: booleans, ints, else strings).</summary>
        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
        {
            // packageName is ignored and the app's own manifest always answers; Android throws
            // NameNotFoundException for a package that is not installed.
            var m = AndroidHost.Manifest;
            var info = new ApplicationInfo { PackageName = m.Package, Name = m.ApplicationName, DataDir = AndroidHost.DataDirectory };
            if ((flags & PackageInfoFlags.MetaData) != 0)
            {
                var b = new Bundle();
                foreach (var kv in m.MetaData)
                {
                    var v = kv.Value;
                    if (v == "true" || v == "false") b.PutBoolean(kv.Key, v == "true");
                    else if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) && !v.StartsWith("0") | v == "0") b.PutInt(kv.Key, i);
                    else if (v != null && v.StartsWith("@")) b.PutInt(kv.Key, AndroidHost.Resources.GetReferenceId(v));
                    else b.PutString(kv.Key, v);
                }
                info.MetaData = b;
            }
            return info;
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // packageName is ignored here too, so any name gives this app's version.
            var m = AndroidHost.Manifest;
            return new PackageInfo { PackageName = m.Package, VersionName = m.VersionName, VersionCode = m.VersionCode, ApplicationInfo = GetApplicationInfo(packageName, flags) };
        }

        public PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);
    }
}
