/*
 * Decodes base64 content and writes it as a file in a "FinancesAttachments" cache folder,
 * returning the path the cache service reports. The folder is emptied at the start of every call,
 * so earlier paths from this helper stop pointing at files. Both methods resolve
 * IFileSystemCacheService through DependencyUtils each time.
 */
using System;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Services.FileSystem;
using MeltaVo.Core.Utils;
using Xamarin.Essentials;

namespace MeltaVo.Core.Code.Expenses.Common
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
            // The clear runs before the input checks. Even a null or empty string empties the
            // folder before the method returns null.
            await ClearAttachmentsCacheAsync();

            if (string.IsNullOrEmpty(base64String))
            {
                return null;
            }

            // Invalid base64 makes Convert.FromBase64String throw FormatException, which this
            // method does not catch. The decoder skips whitespace, so input made only of spaces
            // decodes to an empty array, and the length check below returns null for it.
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
