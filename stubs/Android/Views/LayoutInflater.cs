// Stands in for Mono.Android's Android.Views.LayoutInflater: builds the view tree from the project's
// Resources/layout/<name>.xml. Element names map to Android/AndroidX classes or to fully qualified custom views found in
// the loaded assemblies (case-insensitive, as Xamarin writes lower-case namespaces); each view is made through its
// (Context, IAttributeSet) constructor; android:id="@+id/x" becomes the generated id.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly string[] DefaultPrefixes = { "Android.Widget.", "Android.Views.", "Android.Webkit." };

        /// <summary>Java/Android package prefixes → .NET namespaces (lower-case keys).</summary>
        public static Dictionary<string, string> PackageAliases { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["com.google.android.material."] = "Google.Android.Material.",
            ["com.google.android.gms.maps."] = "Android.Gms.Maps.",
            ["android.support.v7.widget."] = "AndroidX.RecyclerView.Widget.",
            ["android.support.v4.widget."] = "AndroidX.Core.Widget.",
            ["android.support.v4.view."] = "AndroidX.ViewPager.Widget.",
            ["android.support.design.widget."] = "Google.Android.Material.",
            ["androidx.viewpager.widget."] = "AndroidX.ViewPager.Widget.",
            ["androidx.appcompat.widget."] = "AndroidX.AppCompat.Widget.",
            ["androidx.constraintlayout.widget."] = "AndroidX.ConstraintLayout.Widget.",
        };

        /// <summary>Handles &lt;fragment&gt; elements (set by the fragment part of this stand-in).</summary>
        public static Func<Context, View, XmlAttributeSet, View> FragmentTagHandler { get; set; }

        public LayoutInflater(Context context) { Context = context; }
        protected LayoutInflater(LayoutInflater original, Context newContext) { Context = newContext; Factory = original?.Factory; Factory2 = original?.Factory2; }

        public Context Context { get; }
        public IFactory Factory { get; set; }
        public IFactory2 Factory2 { get; set; }

        /// <summary>
        /// Only a theme wrapper reuses its cached inflater. Any other context gets a new inflater
        /// on each call, without the factories set on earlier ones, where Android returns the
        /// context's service instance.
        /// </summary>
        public static LayoutInflater From(Context context) => context is ContextThemeWrapper t ? t.CachedInflater : new LayoutInflater(context);
        public static LayoutInflater FromContext(Context context) => From(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var res = AndroidHost.Resources;
            var file = res.GetFile(resource);
            // A missing layout is logged and replaced by an empty FrameLayout, where Android
            // throws Resources.NotFoundException.
            if (file == null)
            {
                var name = res.GetName(resource);
                Log.Warn("LayoutInflater", "layout " + (name?.name ?? "#0x" + resource.ToString("x")) + " not found in " + string.Join(", ", AndroidHost.EffectiveResourceDirectories()) + ": an empty frame stands in");
                var empty = new Android.Widget.FrameLayout(Context);
                if (root != null && attachToRoot) { root.AddView(empty); return root; }
                return empty;
            }
            var doc = XDocument.Load(file, LoadOptions.SetLineInfo);
            return Inflate(doc.Root, file, root, attachToRoot);
        }

        View Inflate(XElement element, string file, ViewGroup root, bool attachToRoot)
        {
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot) throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                InflateChildren(element, file, root);
                return root;
            }
            var attrs = new XmlAttributeSet(element, file);
            var view = CreateViewFromTag(root, element.Name.LocalName, attrs);
            ViewGroup.LayoutParams lp = null;
            if (root != null)
            {
                lp = root.GenerateLayoutParams(attrs);
                if (!attachToRoot) view.LayoutParameters = lp;
            }
            else if (view.LayoutParameters == null)
            {
                view.LayoutParameters = new ViewGroup.MarginLayoutParams(Context, attrs);
            }
            if (view is ViewGroup g) InflateChildren(element, file, g);
            view.FinishInflate();
            if (root != null && attachToRoot) { root.AddView(view, lp); return root; }
            return view;
        }

        void InflateChildren(XElement parentElement, string file, ViewGroup parent)
        {
            foreach (var child in parentElement.Elements())
            {
                var name = child.Name.LocalName;
                var attrs = new XmlAttributeSet(child, file);
                switch (name)
                {
                    case "requestFocus":
                        AndroidHost.Post(() => parent.RequestFocus());
                        continue;
                    // A tag element is skipped here, while Android sets it as a keyed tag on the
                    // parent view.
                    case "tag":
                        continue;
                    case "include":
                        Include(child, attrs, parent);
                        continue;
                    case "merge":
                        throw new InflateException("<merge /> must be the root element");
                    case "fragment":
                        var fv = FragmentTagHandler?.Invoke(Context, parent, attrs);
                        // Without a handler, an empty frame stands in for the fragment, where
                        // Android would fail the inflation.
                        if (fv == null)
                        {
                            fv = new Android.Widget.FrameLayout(Context, attrs);
                            Log.Warn("LayoutInflater", "<fragment> " + (attrs.Android("name") ?? attrs.Find("class")) + ": no fragment host; an empty frame stands in");
                        }
                        if (fv.Parent == null) parent.AddView(fv, parent.GenerateLayoutParams(attrs));
                        continue;
                }
                var view = CreateViewFromTag(parent, name, attrs);
                var lp = parent.GenerateLayoutParams(attrs);
                if (view is ViewGroup g) InflateChildren(child, file, g);
                view.FinishInflate();
                parent.AddView(view, lp);
            }
        }

        void Include(XElement element, XmlAttributeSet attrs, ViewGroup parent)
        {
            var layout = attrs.Find("layout");
            var id = AndroidHost.Resources.GetReferenceId(layout);
            if (id == 0) throw new InflateException("You must specify a valid layout reference. The layout ID " + layout + " is not valid.");
            var file = AndroidHost.Resources.GetFile(id);
            // Android throws when an included layout cannot be found, but this stub logs a warning
            // and adds nothing.
            if (file == null) { Log.Warn("LayoutInflater", "included layout " + layout + " not found"); return; }
            var root = XDocument.Load(file).Root;
            if (root.Name.LocalName == "merge") { InflateChildren(root, file, parent); return; }
            var childAttrs = new XmlAttributeSet(root, file);
            var view = CreateViewFromTag(parent, root.Name.LocalName, childAttrs);
            ViewGroup.LayoutParams lp;
            try { lp = attrs.Android("layout_width") != null ? parent.GenerateLayoutParams(attrs) : parent.GenerateLayoutParams(childAttrs); }
            catch (Exception) { lp = parent.GenerateLayoutParams(childAttrs); }
            if (view is ViewGroup g) InflateChildren(root, file, g);
            view.FinishInflate();
            var includeId = attrs.Android("id");
            if (includeId != null) view.Id = AndroidHost.Resources.GetReferenceId(includeId);
            var vis = attrs.Android("visibility");
            if (vis == "gone") view.Visibility = ViewStates.Gone; else if (vis == "invisible") view.Visibility = ViewStates.Invisible;
            parent.AddView(view, lp);
        }

        /// <summary>Creates one view: the factories first, then the class the element names.</summary>
        protected virtual View CreateViewFromTag(View parent, string name, IAttributeSet attrs)
        {
            if (name == "view") name = (attrs as XmlAttributeSet)?.Find("class") ?? attrs.GetAttributeValue(null, "class");
            View view = null;
            if (Factory2 != null) view = Factory2.OnCreateView(parent, name, Context, attrs);
            if (view == null && Factory != null) view = Factory.OnCreateView(name, Context, attrs);
            if (view == null && AndroidHost.ViewFactory != null) view = AndroidHost.ViewFactory(name, Context, attrs);
            if (view == null) view = name.Contains('.') ? CreateView(name, null, attrs) : OnCreateView(parent, name, attrs);
            return view;
        }

        protected virtual View OnCreateView(View parent, string name, IAttributeSet attrs) => OnCreateView(name, attrs);

        protected virtual View OnCreateView(string name, IAttributeSet attrs)
        {
            foreach (var prefix in DefaultPrefixes)
            {
                var t = FindViewType(prefix + name);
                if (t != null) return Instantiate(t, attrs);
            }
            return CreateView(name, null, attrs);
        }

        public View CreateView(string name, string prefix, IAttributeSet attrs)
        {
            var full = (prefix ?? "") + name;
            var type = FindViewType(full);
            // An unknown class becomes a FrameLayout with a warning, where Android throws
            // InflateException.
            if (type == null)
            {
                Log.Warn("LayoutInflater", "view class " + full + " not found: a frame stands in");
                return new Android.Widget.FrameLayout(Context, attrs);
            }
            return Instantiate(type, attrs);
        }

        View Instantiate(Type type, IAttributeSet attrs)
        {
            const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var ctor = type.GetConstructor(F, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
            try
            {
                if (ctor != null) return (View)ctor.Invoke(new object[] { Context, attrs });
                // The fallbacks to (Context, IAttributeSet, int) with style 0 and to (Context) go
                // beyond Android, which requires the two-argument constructor.
                ctor = type.GetConstructor(F, null, new[] { typeof(Context), typeof(IAttributeSet), typeof(int) }, null);
                if (ctor != null) return (View)ctor.Invoke(new object[] { Context, attrs, 0 });
                ctor = type.GetConstructor(F, null, new[] { typeof(Context) }, null);
                if (ctor != null) return (View)ctor.Invoke(new object[] { Context });
            }
            catch (TargetInvocationException e)
            {
                throw new InflateException(attrs?.PositionDescription + ": Error inflating class " + type.FullName + ": " + e.InnerException?.Message, e.InnerException);
            }
            throw new InflateException(attrs?.PositionDescription + ": " + type.FullName + " has no (Context, IAttributeSet) constructor");
        }

        static Dictionary<string, Type> _viewTypes;
        static Dictionary<string, List<Type>> _bySimpleName;
        static int _assemblyCount;

        /// <summary>Finds a View type by its full name (case-insensitive; Java package aliases applied).</summary>
        public static Type FindViewType(string fullName)
        {
            foreach (var alias in PackageAliases)
                if (fullName.StartsWith(alias.Key, StringComparison.OrdinalIgnoreCase)) { fullName = alias.Value + fullName.Substring(alias.Key.Length); break; }
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            lock (typeof(LayoutInflater))
            {
                if (_viewTypes == null || assemblies.Length != _assemblyCount)
                {
                    var map = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                    foreach (var t in ManifestInfo.AllTypes())
                    {
                        if (t.FullName == null || !typeof(View).IsAssignableFrom(t) || t.IsAbstract || t.IsGenericTypeDefinition) continue;
                        var key = t.FullName.Replace('+', '.');
                        if (!map.ContainsKey(key)) map[key] = t;
                        foreach (Android.Runtime.RegisterAttribute r in t.GetCustomAttributes(typeof(Android.Runtime.RegisterAttribute), false))
                            if (r.Name != null && !map.ContainsKey(r.Name.Replace('/', '.'))) map[r.Name.Replace('/', '.')] = t;
                    }
                    _viewTypes = map;
                    _bySimpleName = map.Values.Distinct().GroupBy(t => t.Name, StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.ToList(), StringComparer.OrdinalIgnoreCase);
                    _assemblyCount = assemblies.Length;
                }
                if (_viewTypes.TryGetValue(fullName, out var type)) return type;
                // fall back to the simple name when it names one view class only
                var simple = fullName.Substring(fullName.LastIndexOf('.') + 1);
                if (_bySimpleName.TryGetValue(simple, out var list) && list.Count == 1) return list[0];
                return null;
            }
        }

        public interface IFactory { View OnCreateView(string name, Context context, IAttributeSet attrs); }
        public interface IFactory2 : IFactory { View OnCreateView(View parent, string name, Context context, IAttributeSet attrs); }
    }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException() { }
        public InflateException(string message) : base(message) { }
        public InflateException(string message, Exception inner) : base(message, inner) { }
    }
}
