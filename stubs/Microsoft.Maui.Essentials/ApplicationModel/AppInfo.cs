// Stands in for Microsoft.Maui.ApplicationModel.AppInfo (Microsoft.Maui.Essentials). The values come from the Android
// stand-in's manifest when it is loaded, else from the entry assembly; a test may set them.
using System.Reflection;

namespace Microsoft.Maui.ApplicationModel
{
    public static class AppInfo
    {
        private static readonly AssemblyName _entry = (Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly).GetName();

        private static string _name, _versionString, _buildString;

        public static string Name
        {
            get => _name ?? HostInfo.Manifest("ApplicationLabel") as string ?? _entry.Name;
            set => _name = value;
        }

        public static string VersionString
        {
            get => _versionString ?? HostInfo.Manifest("VersionName") as string ?? (_entry.Version == null ? "1.0.0" : _entry.Version.ToString(3));
            set => _versionString = value;
        }

        public static string BuildString
        {
            get => _buildString ?? HostInfo.Manifest("VersionCode")?.ToString() ?? (_entry.Version == null ? "1" : _entry.Version.Revision.ToString());
            set => _buildString = value;
        }

        public static void ShowSettingsUI()
        {
            DeviceLog.Write("AppInfo", "open the app's settings screen");
        }
    }
}
