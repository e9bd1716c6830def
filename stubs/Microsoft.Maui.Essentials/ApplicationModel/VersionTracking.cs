// Stands in for Microsoft.Maui.ApplicationModel.VersionTracking (Microsoft.Maui.Essentials): keeps the history of
// versions and builds in Preferences, so it survives a restart; the current version/build come from AppInfo.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Storage;

namespace Microsoft.Maui.ApplicationModel
{
    public static class VersionTracking
    {
        private const string SharedName = "Microsoft.Maui.Essentials.versiontracking";
        private const string VersionsKey = "VersionTracking.Versions";
        private const string BuildsKey = "VersionTracking.Builds";

        private static readonly object _lock = new object();
        private static bool _tracked;
        private static List<string> _versions;
        private static List<string> _builds;

        /// <summary>Reads the stored history and records the running version and build, as at a start of the app.
        /// Calling it again acts as a new start (the launch before counts as an earlier one).</summary>
        public static void Track()
        {
            lock (_lock)
            {
                _isFirstLaunchEver = !Preferences.ContainsKey(VersionsKey, SharedName) || !Preferences.ContainsKey(BuildsKey, SharedName);
                _versions = Read(VersionsKey);
                _builds = Read(BuildsKey);
                _isFirstLaunchForCurrentVersion = !_versions.Contains(CurrentVersion);
                if (_isFirstLaunchForCurrentVersion) _versions.Add(CurrentVersion);
                _isFirstLaunchForCurrentBuild = !_builds.Contains(CurrentBuild);
                if (_isFirstLaunchForCurrentBuild) _builds.Add(CurrentBuild);
                Preferences.Set(VersionsKey, string.Join("|", _versions), SharedName);
                Preferences.Set(BuildsKey, string.Join("|", _builds), SharedName);
                _tracked = true;
            }
        }

        private static void EnsureTracked()
        {
            if (!_tracked) Track();
        }

        private static List<string> Read(string key)
        {
            var value = Preferences.Get(key, (string)null, SharedName);
            return string.IsNullOrEmpty(value) ? new List<string>() : value.Split('|').ToList();
        }

        private static bool _isFirstLaunchEver, _isFirstLaunchForCurrentVersion, _isFirstLaunchForCurrentBuild;

        public static bool IsFirstLaunchEver { get { EnsureTracked(); return _isFirstLaunchEver; } }

        public static bool IsFirstLaunchForCurrentVersion { get { EnsureTracked(); return _isFirstLaunchForCurrentVersion; } }

        public static bool IsFirstLaunchForCurrentBuild { get { EnsureTracked(); return _isFirstLaunchForCurrentBuild; } }

        public static string CurrentVersion => AppInfo.VersionString;

        public static string CurrentBuild => AppInfo.BuildString;

        public static IReadOnlyList<string> VersionHistory { get { EnsureTracked(); lock (_lock) return _versions.ToArray(); } }
    }
}
