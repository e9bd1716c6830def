// Stands in for Microsoft.Maui.ApplicationModel.AppInfo (Microsoft.Maui.Essentials). The host (Android stand-in,
// from the manifest) or a test sets the values; by default they come from the entry assembly.
using System;
using System.Reflection;

namespace Microsoft.Maui.ApplicationModel
{
    public static class AppInfo
    {
        private static readonly AssemblyName _entry = (Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly).GetName();

        public static string PackageName { get; set; } = _entry.Name;

        public static string Name { get; set; } = _entry.Name;

        public static string VersionString { get; set; } =
            _entry.Version == null ? "1.0.0" : _entry.Version.ToString(3);

        public static Version Version => Version.TryParse(VersionString, out var v) ? v : new Version(0, 0);

        public static string BuildString { get; set; } =
            _entry.Version == null ? "1" : _entry.Version.Revision.ToString();

        public static void ShowSettingsUI()
        {
            DeviceLog.Write("AppInfo", "open the app's settings screen");
        }
    }
}
