// Stands in for what a developer reads off a device screen (layout inspector / uiautomator): a text dump of a view tree
// and look-ups by text, used by the host to print each screen and by tests to act on what is shown.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Views;
using Android.Widget;

namespace Android
{
    public static class ViewTree
    {
        /// <summary>All views of the tree, depth first.</summary>
        public static IEnumerable<View> Descendants(View root)
        {
            if (root == null) yield break;
            yield return root;
            if (root is ViewGroup g)
                for (int i = 0; i < g.ChildCount; i++)
                    foreach (var v in Descendants(g.GetChildAt(i))) yield return v;
        }

        /// <summary>Visible views whose text, hint or content description equals (or contains, when exact is false) the text.</summary>
        public static IList<View> FindByText(View root, string text, bool exact = true) =>
            Descendants(root).Where(v => IsVisible(v) && Texts(v).Any(t => exact ? string.Equals(t, text, StringComparison.OrdinalIgnoreCase) : t.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)).ToList();

        /// <summary>Visible views of a type.</summary>
        public static IList<T> FindAll<T>(View root) where T : View => Descendants(root).OfType<T>().Where(IsVisible).ToList();

        static IEnumerable<string> Texts(View v)
        {
            if (v is TextView t) { if (!string.IsNullOrEmpty(t.Text)) yield return t.Text; if (!string.IsNullOrEmpty(t.Hint)) yield return t.Hint; }
            if (!string.IsNullOrEmpty(v.ContentDescription)) yield return v.ContentDescription;
        }

        static bool IsVisible(View v) { for (var x = v; x != null; x = x.Parent as View) if (x.Visibility != ViewStates.Visible) return false; return true; }

        /// <summary>An indented text picture of the tree: class, @id, text, state (visible views only unless all is true).</summary>
        public static string Dump(View root, bool all = false, int maxDepth = 40)
        {
            var sb = new StringBuilder();
            void Walk(View v, int depth)
            {
                if (v == null || depth > maxDepth) return;
                if (!all && v.Visibility != ViewStates.Visible) return;
                sb.Append(' ', depth * 2).Append(v.GetType().Name);
                if (v.Id != View.NoId) { var n = AndroidHost.Resources.GetEntryName(v.Id); if (n != null) sb.Append(" @id/").Append(n); }
                if (v is TextView t && !string.IsNullOrEmpty(t.Text)) sb.Append(" \"").Append(t.Text.Replace("\n", "\\n")).Append('"');
                else if (v is TextView h && !string.IsNullOrEmpty(h.Hint)) sb.Append(" hint=\"").Append(h.Hint).Append('"');
                if (v is CompoundButton cb) sb.Append(cb.Checked ? " [x]" : " [ ]");
                if (!v.Enabled) sb.Append(" (disabled)");
                if (v.Visibility != ViewStates.Visible) sb.Append(" (").Append(v.Visibility.ToString().ToLowerInvariant()).Append(')');
                sb.AppendLine();
                if (v is ViewGroup g) for (int i = 0; i < g.ChildCount; i++) Walk(g.GetChildAt(i), depth + 1);
            }
            Walk(root, 0);
            return sb.ToString();
        }
    }
}
