// Stands in for Android's resource system (what aapt packs and AssetManager answers): ids <-> names by reflection over
// the app's generated Resource classes, values (colors, dimens, strings, integers, bools, styles, arrays) from
// Resources/values*/ *.xml, layout files from Resources/layout/. Drawables are blank placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android
{
    public sealed class ResourceTable
    {
        static ResourceTable _instance;
        static readonly object Lock = new object();
        internal static ResourceTable Instance { get { lock (Lock) return _instance ??= new ResourceTable(); } }
        internal static void Reset() { lock (Lock) _instance = null; }

        // Xamarin nested class name -> aapt resource type
        static readonly Dictionary<string, string> ClassToType = new Dictionary<string, string>(StringComparer.Ordinal)
        {
            ["Layout"] = "layout", ["Id"] = "id", ["Drawable"] = "drawable", ["Mipmap"] = "mipmap", ["Color"] = "color",
            ["Dimension"] = "dimen", ["String"] = "string", ["Style"] = "style", ["Attribute"] = "attr", ["Animation"] = "anim",
            ["Animator"] = "animator", ["Array"] = "array", ["Boolean"] = "bool", ["Integer"] = "integer", ["Font"] = "font",
            ["Raw"] = "raw", ["Xml"] = "xml", ["Menu"] = "menu", ["Plurals"] = "plurals", ["Interpolator"] = "interpolator",
            ["Transition"] = "transition", ["Navigation"] = "navigation",
        };

        readonly Dictionary<int, (string type, string name)> _byId = new Dictionary<int, (string, string)>();
        readonly Dictionary<(string type, string name), int> _byName = new Dictionary<(string, string), int>();
        readonly Dictionary<(string type, string name), string> _values = new Dictionary<(string, string), string>();
        readonly Dictionary<string, (string parent, Dictionary<string, string> items)> _styles = new Dictionary<string, (string, Dictionary<string, string>)>();
        readonly Dictionary<string, List<string>> _arrays = new Dictionary<string, List<string>>();
        readonly Dictionary<(string type, string name), string> _files = new Dictionary<(string, string), string>();
        int _nextGenerated = 0x7f5f0000;

        ResourceTable()
        {
            var types = AndroidHost.ResourceTypes.Count > 0 ? AndroidHost.ResourceTypes.ToList() : DiscoverResourceTypes();
            foreach (var t in types) AddResourceClass(t, false);
            AddResourceClass(typeof(Android.Resource), true);
            // framework dimensions apps look up by name (GetIdentifier("status_bar_height", "dimen", "android"))
            SetValue("dimen", "android:status_bar_height", "24dp");
            SetValue("dimen", "android:navigation_bar_height", "48dp");
            foreach (var dir in AndroidHost.EffectiveResourceDirectories()) LoadDirectory(dir);
        }

        static List<Type> DiscoverResourceTypes()
        {
            return ManifestInfo.AllTypes().Where(t => t.Name == "Resource" && t.Namespace != "Android" && t.IsClass
                && t.GetNestedType("Id") != null).ToList();
        }

        void AddResourceClass(Type resourceType, bool framework)
        {
            foreach (var nested in resourceType.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!ClassToType.TryGetValue(nested.Name, out var type)) continue;
                foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (f.FieldType != typeof(int)) continue;
                    int id;
                    try { id = (int)f.GetValue(null); } catch { continue; }
                    var name = framework ? "android:" + ToResourceName(f.Name, type) : f.Name;
                    if (!_byId.ContainsKey(id)) _byId[id] = (type, name);
                    if (!_byName.ContainsKey((type, name))) _byName[(type, name)] = id;
                }
            }
        }

        // framework constants are PascalCase in the binding (StateEnabled -> state_enabled)
        static string ToResourceName(string field, string type)
        {
            if (type == "attr" && !field.StartsWith("State")) return char.ToLowerInvariant(field[0]) + field.Substring(1);
            if (type == "color" || type == "drawable" || type == "attr" || type == "id" || type == "dimen" || type == "string")
            {
                var sb = new System.Text.StringBuilder();
                for (int i = 0; i < field.Length; i++)
                {
                    var c = field[i];
                    if (char.IsUpper(c) && i > 0 && field[i - 1] != '_') sb.Append('_');
                    sb.Append(char.ToLowerInvariant(c));
                }
                return sb.ToString();
            }
            return field;
        }

        void LoadDirectory(string dir)
        {
            if (!Directory.Exists(dir)) return;
            foreach (var sub in Directory.GetDirectories(dir))
            {
                var folder = Path.GetFileName(sub);
                var type = folder.Split('-')[0];
                bool defaultConfig = !folder.Contains('-') || folder.StartsWith("drawable") || folder.StartsWith("mipmap");
                if (type == "values")
                {
                    // Qualified folders such as values-night or values-v21 are skipped, so they
                    // never override the defaults. Android instead picks the best match for the
                    // device configuration.
                    if (folder != "values") continue; // default configuration only
                    foreach (var file in Directory.GetFiles(sub, "*.xml").OrderBy(f => f, StringComparer.Ordinal)) LoadValues(file);
                    continue;
                }
                if (!defaultConfig && type != "drawable" && type != "mipmap") continue;
                foreach (var file in Directory.GetFiles(sub))
                {
                    var name = Path.GetFileName(file);
                    var dot = name.IndexOf('.');
                    if (dot > 0) name = name.Substring(0, dot);
                    // Every drawable and mipmap density folder is read, and the first file seen
                    // for a name is kept, in directory enumeration order. Android instead chooses
                    // by screen density.
                    if (!_files.ContainsKey((type, name))) _files[(type, name)] = file;
                    if (type == "layout" || type == "menu") CollectIds(file);
                }
            }
        }

        void CollectIds(string file)
        {
            try
            {
                foreach (var a in XDocument.Load(file).Descendants().Attributes())
                {
                    var v = a.Value;
                    if (v.StartsWith("@+id/")) GetId("id", v.Substring(5), true);
                }
            }
            catch (Exception) { }
        }

        void LoadValues(string file)
        {
            XDocument doc;
            try { doc = XDocument.Load(file); } catch (Exception e) { Android.Util.Log.Warn("Resources", file + ": " + e.Message); return; }
            foreach (var e in doc.Root.Elements())
            {
                var name = (string)e.Attribute("name");
                if (name == null) continue;
                var kind = e.Name.LocalName;
                switch (kind)
                {
                    case "style":
                        var parent = (string)e.Attribute("parent");
                        if (parent == null && name.Contains('.')) parent = name.Substring(0, name.LastIndexOf('.'));
                        var items = new Dictionary<string, string>();
                        foreach (var item in e.Elements("item")) items[StripNs((string)item.Attribute("name"))] = item.Value.Trim();
                        _styles[name] = (parent, items);
                        SetValue("style", name, null);
                        break;
                    case "string-array":
                    case "integer-array":
                    case "array":
                        _arrays[name] = e.Elements("item").Select(i => i.Value.Trim()).ToList();
                        SetValue("array", name, null);
                        break;
                    case "declare-styleable":
                        foreach (var attr in e.Elements("attr")) SetValue("attr", StripNs((string)attr.Attribute("name")), null);
                        break;
                    case "attr":
                        SetValue("attr", name, null);
                        break;
                    case "item":
                        SetValue((string)e.Attribute("type") ?? "string", name, e.Value.Trim());
                        break;
                    case "plurals":
                        // Only the last item is kept, so every quantity gives that one string.
                        // Android picks the item that matches the quantity.
                        SetValue("plurals", name, e.Elements("item").Select(i => i.Value).LastOrDefault());
                        break;
                    default:
                        SetValue(kind, name, kind == "string" ? UnescapeString(string.Concat(e.Nodes().Select(n => n.ToString()))) : e.Value.Trim());
                        break;
                }
            }
        }

        static string StripNs(string name) => name == null ? null : (name.StartsWith("android:") ? name : name.Contains(':') ? name.Substring(name.IndexOf(':') + 1) : name);

        static string UnescapeString(string s)
        {
            s = s.Trim();
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') s = s.Substring(1, s.Length - 2);
            return s.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");
        }

        void SetValue(string type, string name, string value)
        {
            GetId(type, name, true);
            if (value != null || !_values.ContainsKey((type, name))) _values[(type, name)] = value;
        }

        /// <summary>The id of a resource by type ("layout", "id", "color"...) and name; 0 when unknown unless create.</summary>
        public int GetId(string type, string name, bool create = false)
        {
            if (name == null) return 0;
            lock (_byName)
            {
                if (_byName.TryGetValue((type, name), out var id)) return id;
                if (!create) return 0;
                id = _nextGenerated++;
                _byName[(type, name)] = id;
                _byId[id] = (type, name);
                return id;
            }
        }

        /// <summary>The id a resource is known by first (an app and its library can give one name two ids; both mean the same resource).</summary>
        public int Canonical(int id)
        {
            lock (_byName)
            {
                if (!_byId.TryGetValue(id, out var n)) return id;
                return _byName.TryGetValue(n, out var first) ? first : id;
            }
        }

        /// <summary>True when the two ids name the same resource.</summary>
        public bool SameResource(int a, int b) => a == b || (a != 0 && b != 0 && a != -1 && b != -1 && Canonical(a) == Canonical(b));

        /// <summary>Type and name of a resource id; null when unknown.</summary>
        public (string type, string name)? GetName(int id)
        {
            lock (_byName) return _byId.TryGetValue(id, out var n) ? n : ((string, string)?)null;
        }

        public string GetEntryName(int id) => GetName(id)?.name;

        /// <summary>The file of a file resource (layout, drawable, anim, xml ...).</summary>
        public string GetFile(int id) { var n = GetName(id); return n == null ? null : GetFile(n.Value.type, n.Value.name); }
        public string GetFile(string type, string name) => _files.TryGetValue((type, name), out var f) ? f : null;

        /// <summary>The raw value of a value resource (as written in values/*.xml), following references.</summary>
        public string GetValue(int id) { var n = GetName(id); return n == null ? null : GetValue(n.Value.type, n.Value.name); }

        public string GetValue(string type, string name)
        {
            if (_values.TryGetValue((type, name), out var v)) return Resolve(v);
            return name != null && name.StartsWith("android:") ? FrameworkValue(type, name.Substring(8)) : null;
        }

        /// <summary>Follows "@type/name" references to their value; "?attr" references and unknown ones give null.</summary>
        public string Resolve(string raw, int depth = 0)
        {
            if (raw == null || depth > 10) return raw;
            if (raw == "@null") return null;
            // A theme attribute reference gives null here, where Android resolves it against the
            // current theme.
            if (raw.StartsWith("?")) return null;
            if (raw.StartsWith("@"))
            {
                var r = ParseReference(raw);
                if (r == null) return raw;
                if (r.Value.type == "id" || r.Value.type == "layout" || r.Value.type == "drawable" || r.Value.type == "mipmap" || r.Value.type == "style" || r.Value.type == "anim")
                    return raw;
                if (_values.TryGetValue((r.Value.type, r.Value.name), out var v)) return Resolve(v, depth + 1);
                return r.Value.name.StartsWith("android:") ? FrameworkValue(r.Value.type, r.Value.name.Substring(8)) : null;
            }
            return raw;
        }

        /// <summary>"@color/x", "@+id/y", "@android:color/white" → (type, name) with framework names prefixed "android:".</summary>
        public static (string type, string name)? ParseReference(string raw)
        {
            if (raw == null || !raw.StartsWith("@") || raw == "@null") return null;
            var s = raw.Substring(1);
            if (s.StartsWith("+")) s = s.Substring(1);
            bool framework = false;
            if (s.StartsWith("android:")) { framework = true; s = s.Substring(8); }
            var slash = s.IndexOf('/');
            if (slash < 0) return null;
            var type = s.Substring(0, slash);
            if (type.Contains(':')) type = type.Substring(type.IndexOf(':') + 1);
            var name = s.Substring(slash + 1);
            return (type, framework ? "android:" + name : name);
        }

        /// <summary>The id a reference names ("@+id/x" creates it).</summary>
        public int GetReferenceId(string raw)
        {
            var r = ParseReference(raw);
            if (r == null) return 0;
            return GetId(r.Value.type, r.Value.name, raw.StartsWith("@+") || r.Value.type == "id");
        }

        /// <summary>
        /// Only these five colors are known. Any other framework value that the constructor did not
        /// put in the table gives null, where Android holds the whole framework table.
        /// </summary>
        static string FrameworkValue(string type, string name)
        {
            if (type == "color")
            {
                switch (name)
                {
                    case "white": return "#FFFFFFFF";
                    case "black": return "#FF000000";
                    case "transparent": return "#00000000";
                    case "darker_gray": return "#FFAAAAAA";
                    case "holo_red_dark": return "#FFCC0000";
                    default: return null;
                }
            }
            return null;
        }

        /// <summary>A style's items, with its parents' items underneath.</summary>
        public Dictionary<string, string> GetStyle(int id) { var n = GetName(id); return n == null ? new Dictionary<string, string>() : GetStyle(n.Value.name); }

        public Dictionary<string, string> GetStyle(string name)
        {
            var result = new Dictionary<string, string>();
            var chain = new List<Dictionary<string, string>>();
            for (int i = 0; name != null && i < 20 && _styles.TryGetValue(name, out var s); i++)
            {
                chain.Add(s.items);
                name = s.parent?.StartsWith("@style/") == true ? s.parent.Substring(7) : s.parent;
            }
            for (int i = chain.Count - 1; i >= 0; i--) foreach (var kv in chain[i]) result[kv.Key] = kv.Value;
            return result;
        }

        // ---- value parsing ----

        public static bool TryParseColor(string value, out int argb)
        {
            argb = 0;
            if (string.IsNullOrEmpty(value) || value[0] != '#') return false;
            var hex = value.Substring(1);
            if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v)) return false;
            switch (hex.Length)
            {
                case 3: v = 0xFF000000 | ((v >> 8 & 0xF) * 0x110000) | ((v >> 4 & 0xF) * 0x1100) | ((v & 0xF) * 0x11); break;
                case 4: v = ((v >> 12 & 0xF) * 0x11000000) | ((v >> 8 & 0xF) * 0x110000) | ((v >> 4 & 0xF) * 0x1100) | ((v & 0xF) * 0x11); break;
                case 6: v |= 0xFF000000; break;
                case 8: break;
                default: return false;
            }
            argb = unchecked((int)v);
            return true;
        }

        /// <summary>"16dp", "14sp", "2px", "1.5dip" → pixels at AndroidHost.Density; plain numbers are pixels.</summary>
        public static bool TryParseDimension(string value, out float px)
        {
            px = 0;
            if (string.IsNullOrWhiteSpace(value)) return false;
            value = value.Trim();
            int i = value.Length;
            while (i > 0 && char.IsLetter(value[i - 1])) i--;
            var unit = value.Substring(i);
            if (!float.TryParse(value.Substring(0, i), NumberStyles.Float, CultureInfo.InvariantCulture, out var n)) return false;
            switch (unit)
            {
                // sp is scaled by Density alone, like dp, where Android also applies the user's
                // font scale.
                case "dp": case "dip": case "sp": px = n * AndroidHost.Density; return true;
                // pt, in and mm take 160 × Density dots per inch, where Android uses the display's
                // measured horizontal dpi.
                case "pt": px = n * AndroidHost.Density * 160f / 72f; return true;
                case "in": px = n * AndroidHost.Density * 160f; return true;
                case "mm": px = n * AndroidHost.Density * 160f / 25.4f; return true;
                case "px": case "": px = n; return true;
                default: return false;
            }
        }
    }
}
