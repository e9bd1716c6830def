/*
 * Decodes a Base64 document into a file in the cache's FinancesAttachments directory and returns
 * that file's path. Every file already in the directory is deleted first, so only the latest
 * attachment stays cached.
 */
using System;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Services.FileSystem;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Finances.Common
{
    public static class FinancesAttachmentCacheUtils
    {
        public const string FinancesAttachmentCacheDirectoryName = "FinancesAttachments";

        public static async Task ClearAttachmentsCacheAsync()
        {
            var fileSystemCacheService = DependencyUtils.Resolve<IFileSystemCacheService>();
            await fileSystemCacheService?.DeleteAllFilesFromDirectoryInCacheAsync(FinancesAttachmentCacheDirectoryName);
        }

        public static async Task<string> GetFilePathForBase64String(string base64String, string fileName)
        {
            // Clearing runs before the input checks, so even an empty string empties the
            // directory.
            await ClearAttachmentsCacheAsync();

            if (string.IsNullOrEmpty(base64String))
            {
                return null;
            }

            // Malformed Base64 makes this throw a FormatException, which is not caught here and
            // reaches the caller.
            var fileDataArray = Convert.FromBase64String(base64String);

            if (fileDataArray == null || fileDataArray.Length == 0)
            {
                return null;
            }

            var fileSystemCacheService = DependencyUtils.Resolve<IFileSystemCacheService>();
            await fileSystemCacheService?.CreateDirectoryInCacheAsync(FinancesAttachmentCacheDirectoryName);
            var filePath = await fileSystemCacheService?.WriteFileToCacheAsync(fileDataArray, fileName, FinancesAttachmentCacheDirectoryName);

            return filePath;
        }
    }
}
