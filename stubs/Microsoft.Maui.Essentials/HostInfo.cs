// Part of the stand-in for Microsoft.Maui.Essentials: when the Android stand-in (assembly Mono.Android) is loaded, the
// app's identity (manifest package, versionName, versionCode, label) and screen (size, density) come from it. It is
// looked up by name so that this assembly does not depend on it.
using System;
using System.Linq;
using System.Reflection;

namespace Microsoft.Maui
{
    internal static class HostInfo
    {
        private static Type Host =>
            AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Mono.Android")?.GetType("Android.AndroidHost");

        private static object Static(string name) =>
            Host?.GetProperty(name, BindingFlags.Public | BindingFlags.Static)?.GetValue(null);

        public static object Manifest(string name)
        {
            var manifest = Static("Manifest");
            return manifest?.GetType().GetProperty(name)?.GetValue(manifest);
        }

        public static object Screen(string name) => Static(name);
    }
}
