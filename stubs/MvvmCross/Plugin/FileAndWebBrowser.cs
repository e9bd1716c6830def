// Stands in for MvvmCross (MvvmCross.Plugin.File and MvvmCross.Plugin.WebBrowser): a file store over
// System.IO rooted at the app data folder (MELTAVO_DATA_DIR), and a web browser task that logs the URL.
using MvvmCross.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MvvmCross.Base;

namespace MvvmCross.Plugin.File
{
    /// <summary>
    /// The MvvmCross interface also has reads, existence checks, deletes, moves and folder listing;
    /// only these four members exist here.
    /// </summary>
    public interface IMvxFileStore
    {
        string NativePath(string path);
        string PathCombine(string items0, string items1);
        void EnsureFolderExists(string folderPath);
        void WriteFile(string path, IEnumerable<byte> contents);
    }

    public class MvxIoFileStore : IMvxFileStore
    {
        public MvxIoFileStore(string basePath = null)
        {
            BasePath = basePath ?? Environment.GetEnvironmentVariable("MELTAVO_DATA_DIR");
            if (string.IsNullOrEmpty(BasePath))
                BasePath = Path.Combine(Path.GetTempPath(), "meltavo-data");
        }

        public string BasePath { get; }

        public string NativePath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return BasePath;
            return Path.IsPathRooted(path) ? path : Path.Combine(BasePath, path);
        }

        public string PathCombine(string items0, string items1) => Path.Combine(items0, items1);

        public void EnsureFolderExists(string folderPath) => Directory.CreateDirectory(NativePath(folderPath));

        private string PrepareWrite(string path)
        {
            var full = NativePath(path);
            var dir = Path.GetDirectoryName(full);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            return full;
        }

        public void WriteFile(string path, IEnumerable<byte> contents) => System.IO.File.WriteAllBytes(PrepareWrite(path), contents?.ToArray() ?? Array.Empty<byte>());
    }

    public class MvxFilePlugin : IMvxPlugin
    {
        public void Load() => Mvx.IoCProvider.RegisterSingleton<IMvxFileStore>(new MvxIoFileStore());
    }
}

namespace MvvmCross.Plugin.WebBrowser
{
    public interface IMvxWebBrowserTask
    {
        void ShowWebPage(string url);
    }

    /// <summary>No browser here: records and logs the URL that would be opened.</summary>
    public class MvxWebBrowserTask : IMvxWebBrowserTask
    {
        /// <summary>
        /// A static event that the MvvmCross task does not have; it fires for each URL given to any
        /// instance, after the log line.
        /// </summary>
        public static event Action<string> WebPageShown;

        public void ShowWebPage(string url)
        {
            MvxLog.Warn("web browser: " + url);
            WebPageShown?.Invoke(url);
        }
    }

    public class MvxWebBrowserPlugin : IMvxPlugin
    {
        public void Load() => Mvx.IoCProvider.RegisterSingleton<IMvxWebBrowserTask>(new MvxWebBrowserTask());
    }
}
