/*
 * Writes a byte array to a file through the MvvmCross file store and returns the combined path, or
 * null when bytes is null. The store is resolved on first use and cached in a static field for
 * later calls.
 */
using MvvmCross.Plugin.File;

namespace MeltaVo.Core.Utils
{
    public static class FileStorage
    {
        private static IMvxFileStore _fileStore;

        public static string SaveFile(
            string fileName, byte[] bytes, string folder)
        {
            if (bytes == null)
            {
                return null;
            }

            if (_fileStore == null)
            {
                _fileStore = DependencyUtils.Resolve<IMvxFileStore>();
            }

            var fullPath = _fileStore.NativePath(folder);
            if (!string.IsNullOrEmpty(folder))
            {
                _fileStore.EnsureFolderExists(folder);
            }
            // The returned path joins the folder's native path with the file name.
            var path = _fileStore.PathCombine(fullPath, fileName);

            _fileStore.WriteFile(path, bytes);

            return path;
        }
    }
}
