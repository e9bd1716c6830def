/*
 * Stores attachment bytes in, and clears, an "ExpensesAttachments" folder of the app cache. Both
 * operations go through the IFileSystemCacheService that DependencyUtils resolves on each call.
 */
using System;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Services.FileSystem;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Expenses.Common
{
    public static class ExpensesAttachmentCacheUtils
    {
        public const string ExpensesAttachmentCacheDirectoryName = "ExpensesAttachments";

        public static async Task ClearAttachmentsCacheAsync()
        {
            var fileSystemCacheService = DependencyUtils.Resolve<IFileSystemCacheService>();
            await fileSystemCacheService?.DeleteAllFilesFromDirectoryInCacheAsync(ExpensesAttachmentCacheDirectoryName);
        }

        public static async Task<string> StoreFileInCacheAsync(byte[] fileDataArray, string fileName)
        {
            // Null or zero-length data returns null before the cache is touched, so the folder is
            // neither created nor written.
            if (fileDataArray == null || fileDataArray.Length == 0)
            {
                return null;
            }

            var fileSystemCacheService = DependencyUtils.Resolve<IFileSystemCacheService>();
            // The folder is created before the write that targets it. The returned value is
            // whatever path the service reports for the written file.
            await fileSystemCacheService?.CreateDirectoryInCacheAsync(ExpensesAttachmentCacheDirectoryName);
            var filePath = await fileSystemCacheService?.WriteFileToCacheAsync(fileDataArray, fileName, ExpensesAttachmentCacheDirectoryName);
            return filePath;
        }
    }
}
