/*
 * Asynchronous cache file and directory operations: writing a file and creating a directory return
 * a string, deletions return a bool, and inDirectory defaults to null.
 */
using System.Threading.Tasks;

namespace MeltaVo.Core.Code.Common.Services.FileSystem
{
    public interface IFileSystemCacheService
    {
        Task<string> WriteFileToCacheAsync(byte[] file, string fileName, string inDirectory = null);
        Task<bool> DeleteFileFromCacheAsync(string fileName, string inDirectory = null);
        Task<bool> DeleteAllFilesFromCacheAsync();
        Task<string> CreateDirectoryInCacheAsync(string directory);
        Task<bool> DeleteAllFilesFromDirectoryInCacheAsync(string directory);
        Task<bool> DeleteDirectoryFromCacheAsync(string directory);
    }
}
