namespace MileFen.Core.Utils
{
    public static class Constants
    {
        /// <summary>
        /// Folder under the cache directory that holds images converted by ImageViewUtils.
        /// </summary>
        public const string NameOfCacheDirectoryForImages = "Images";
    }
}
