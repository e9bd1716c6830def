/*
 * Saves one downloaded document as a file in its own cache directory and returns the file's path.
 * The directory is emptied first, so earlier attachments are deleted each time a new one is
 * written.
 */
using System;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Services.FileSystem;
using MeltaVo.Core.Services.Rest.Responses.Documents;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.MyAgreements.Common
{
    public static class MyAgreementsAttachmentCacheUtils
    {
        public const string MyAgreementsAttachmentCacheDirectoryName = "MyAgreementsAttachments";

        public static async Task ClearAttachmentsCacheAsync()
        {
            var fileSystemCacheService = DependencyUtils.Resolve<IFileSystemCacheService>();
            await fileSystemCacheService?.DeleteAllFilesFromDirectoryInCacheAsync(MyAgreementsAttachmentCacheDirectoryName);
        }
        
        /// <summary>
        /// The cache is cleared before the input is checked, so even input that returns null
        /// removes earlier files. It returns null when the data or file name is empty or decodes to
        /// no bytes. Invalid base64 makes Convert.FromBase64String throw a FormatException.
        /// </summary>
        public static async Task<string> GetFilePathForBase64String(UserDocumentData userDocumentData)
        {
            await ClearAttachmentsCacheAsync();

            if (string.IsNullOrEmpty(userDocumentData?.DocumentAsBase64String) ||
             string.IsNullOrEmpty(userDocumentData?.FileName))
            {
                return null;
            }

            byte[] fileDataArray = Convert.FromBase64String(userDocumentData.DocumentAsBase64String);
            if (fileDataArray == null || fileDataArray.Length == 0)
            {
                return null;
            }

            var fileSystemCacheService = DependencyUtils.Resolve<IFileSystemCacheService>();
            // Makes sure the directory exists before the file is written into it.
            await fileSystemCacheService?.CreateDirectoryInCacheAsync(MyAgreementsAttachmentCacheDirectoryName);
            string filePath = await fileSystemCacheService?.WriteFileToCacheAsync(fileDataArray, userDocumentData.FileName, MyAgreementsAttachmentCacheDirectoryName);

            return filePath;
        }
    }
}
