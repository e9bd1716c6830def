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
    public interface IMvxFileStore
    {
        string NativePath(string path);
        string PathCombine(string items0, string items1);
        void EnsureFolderExists(string folderPath);
        bool FolderExists(string folderPath);
        bool Exists(string path);
        void WriteFile(string path, string contents);
        void WriteFile(string path, IEnumerable<byte> contents);
        void WriteFile(string path, Action<Stream> writeMethod);
        bool TryReadTextFile(string path, out string contents);
        bool TryReadBinaryFile(string path, out byte[] contents);
        bool TryReadBinaryFile(string path, Func<Stream, bool> readMethod);
        Stream OpenRead(string path);
        Stream OpenWrite(string path);
        void DeleteFile(string path);
        void DeleteFolder(string folderPath, bool recursive);
        IEnumerable<string> GetFilesIn(string folderPath);
        IEnumerable<string> GetFoldersIn(string folderPath);
        bool TryMove(string from, string to, bool overwrite);
        bool TryCopy(string from, string to, bool overwrite);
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

        public bool FolderExists(string folderPath) => Directory.Exists(NativePath(folderPath));

        public bool Exists(string path) => System.IO.File.Exists(NativePath(path));

        private string PrepareWrite(string path)
        {
            var full = NativePath(path);
            var dir = Path.GetDirectoryName(full);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            return full;
        }

        public void WriteFile(string path, string contents) => System.IO.File.WriteAllText(PrepareWrite(path), contents ?? string.Empty);

        public void WriteFile(string path, IEnumerable<byte> contents) => System.IO.File.WriteAllBytes(PrepareWrite(path), contents?.ToArray() ?? Array.Empty<byte>());

        public void WriteFile(string path, Action<Stream> writeMethod)
        {
            using (var stream = new FileStream(PrepareWrite(path), FileMode.Create, FileAccess.Write))
                writeMethod(stream);
        }

        public bool TryReadTextFile(string path, out string contents)
        {
            contents = null;
            var full = NativePath(path);
            if (!System.IO.File.Exists(full))
                return false;
            contents = System.IO.File.ReadAllText(full);
            return true;
        }

        public bool TryReadBinaryFile(string path, out byte[] contents)
        {
            contents = null;
            var full = NativePath(path);
            if (!System.IO.File.Exists(full))
                return false;
            contents = System.IO.File.ReadAllBytes(full);
            return true;
        }

        public bool TryReadBinaryFile(string path, Func<Stream, bool> readMethod)
        {
            var full = NativePath(path);
            if (!System.IO.File.Exists(full))
                return false;
            using (var stream = System.IO.File.OpenRead(full))
                return readMethod(stream);
        }

        public Stream OpenRead(string path)
        {
            var full = NativePath(path);
            return System.IO.File.Exists(full) ? System.IO.File.OpenRead(full) : null;
        }

        public Stream OpenWrite(string path) => new FileStream(PrepareWrite(path), FileMode.OpenOrCreate, FileAccess.Write);

        public void DeleteFile(string path)
        {
            var full = NativePath(path);
            if (System.IO.File.Exists(full))
                System.IO.File.Delete(full);
        }

        public void DeleteFolder(string folderPath, bool recursive)
        {
            var full = NativePath(folderPath);
            if (Directory.Exists(full))
                Directory.Delete(full, recursive);
        }

        public IEnumerable<string> GetFilesIn(string folderPath) => Directory.GetFiles(NativePath(folderPath));

        public IEnumerable<string> GetFoldersIn(string folderPath) => Directory.GetDirectories(NativePath(folderPath));

        public bool TryMove(string from, string to, bool overwrite)
        {
            try
            {
                System.IO.File.Move(NativePath(from), PrepareWrite(to), overwrite);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public bool TryCopy(string from, string to, bool overwrite)
        {
            try
            {
                System.IO.File.Copy(NativePath(from), PrepareWrite(to), overwrite);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }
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
