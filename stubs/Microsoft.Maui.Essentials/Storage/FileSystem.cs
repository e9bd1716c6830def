// Stands in for Microsoft.Maui.Storage.FileSystem (Microsoft.Maui.Essentials): the cache folder under MELTAVO_DATA_DIR.

namespace Microsoft.Maui.Storage
{
    public static class FileSystem
    {
        public static string CacheDirectory => DataFolder.Sub("cache");
    }
}
