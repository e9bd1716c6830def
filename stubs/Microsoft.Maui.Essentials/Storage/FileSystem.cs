// Stands in for Microsoft.Maui.Storage.FileSystem (Microsoft.Maui.Essentials): app-data and cache folders under MELTAVO_DATA_DIR.
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Maui.Storage
{
    public static class FileSystem
    {
        public static string CacheDirectory => DataFolder.Sub("cache");

        public static string AppDataDirectory => DataFolder.Sub("files");

        public static Task<Stream> OpenAppPackageFileAsync(string filename)
        {
            return Task.FromResult<Stream>(File.OpenRead(Path.Combine(DataFolder.Sub("assets"), filename)));
        }
    }
}
