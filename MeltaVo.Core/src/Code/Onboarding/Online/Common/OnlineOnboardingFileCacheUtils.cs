/*
 * Writes onboarding files into one cache subdirectory, named by CacheDirectoryName, through the
 * resolved IFileSystemCacheService and hands back the saved path. The three GetFilePathFor methods
 * turn Base64, byte-array or stream input into bytes and return null for empty input; otherwise
 * they create the directory and write the file. The Base64 variant first empties the whole
 * directory, while the other two only delete a file with the same name. GetFileSizeInBytes reads a
 * size from disk synchronously.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using MeltaVo.Core.Code.Common.Services.FileSystem;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public static class OnlineOnboardingFileCacheUtils
{
    public static async Task ClearCacheAsync()
    {
        IFileSystemCacheService fileSystemCacheService = DependencyUtils.Resolve<IFileSystemCacheService>();
        await fileSystemCacheService?.DeleteAllFilesFromDirectoryInCacheAsync(CacheDirectoryName);
    }

    /// <summary>
    /// Unlike the byte-array and stream variants, this one wipes every file in the cache directory
    /// before saving, so paths handed out earlier by any method here stop pointing at files.
    /// </summary>
    public static async Task<string> GetFilePathForBase64String(string base64String, string fileName)
    {
        //First cleanup the cache for old saved files
        await ClearCacheAsync();

        // Null or empty input returns null after the cache has already been cleared.
        if (string.IsNullOrEmpty(base64String))
        {
            return null;
        }

        // Invalid Base64 throws FormatException out of this method; a whitespace-only string
        // decodes to zero bytes and returns null below.
        byte[] fileDataArray = Convert.FromBase64String(base64String);
        if (fileDataArray == null || fileDataArray.Length == 0)
        {
            return null;
        }

        IFileSystemCacheService fileSystemCacheService = DependencyUtils.Resolve<IFileSystemCacheService>();
        // First create caching directory
        await fileSystemCacheService?.CreateDirectoryInCacheAsync(CacheDirectoryName);

        // Then save file to cache directory
        string filePath = await fileSystemCacheService?.WriteFileToCacheAsync(fileDataArray, fileName, CacheDirectoryName);

        return filePath;
    }

    /// <summary>
    /// Removes only the named file inside the cache directory and leaves other cached files in
    /// place.
    /// </summary>
    private static async Task DeleteFileFromCacheIfExists(string fileName)
    {
        IFileSystemCacheService fileSystemCacheService = DependencyUtils.Resolve<IFileSystemCacheService>();
        await fileSystemCacheService?.DeleteFileFromCacheAsync(fileName, CacheDirectoryName);
    }

    public static async Task<string> GetFilePathForByteArray(byte[] fileDataArray, string fileName)
    {
        //First cleanup the cache for old saved files
        await DeleteFileFromCacheIfExists(fileName);

        // The same-named file has already been deleted at this point, so a null or empty array
        // still removes a previously cached copy.
        if (fileDataArray == null || fileDataArray.Length == 0)
        {
            return null;
        }

        IFileSystemCacheService fileSystemCacheService = DependencyUtils.Resolve<IFileSystemCacheService>();
        // First create caching directory
        await fileSystemCacheService?.CreateDirectoryInCacheAsync(CacheDirectoryName);

        // Then save file to cache directory
        string filePath = await fileSystemCacheService?.WriteFileToCacheAsync(fileDataArray, fileName, CacheDirectoryName);

        return filePath;
    }

    /// <summary>
    /// Reads the stream synchronously from its current position to the end into memory; the stream
    /// is left open for the caller to dispose.
    /// </summary>
    public static async Task<string> GetFilePathForStream(Stream sourceStream, string fileName)
    {
        //First cleanup the cache for old saved files
        await DeleteFileFromCacheIfExists(fileName);

        if (sourceStream == null)
        {
            return null;
        }

        byte[] fileDataArray;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            sourceStream.CopyTo(memoryStream);
            fileDataArray = memoryStream.ToArray();
        }
        // A stream that is already at its end yields zero bytes and a null path.
        if (fileDataArray == null || fileDataArray.Length == 0)
        {
            return null;
        }

        IFileSystemCacheService fileSystemCacheService = DependencyUtils.Resolve<IFileSystemCacheService>();
        // First create caching directory
        await fileSystemCacheService?.CreateDirectoryInCacheAsync(CacheDirectoryName);

        // Then save file to cache directory
        string filePath = await fileSystemCacheService?.WriteFileToCacheAsync(fileDataArray, fileName, CacheDirectoryName);

        return filePath;
    }

    /// <summary>
    /// Runs synchronously and wraps its result in a completed task.
    /// </summary>
    public static Task<int> GetFileSizeInBytes(string pathToFile)
    {
        try
        {
            long fileSizeInBytes = new FileInfo(pathToFile).Length;

            // The long length is narrowed to int, so in an unchecked context sizes beyond
            // int.MaxValue (about 2 GB) wrap instead of failing.
            return Task.FromResult((int)fileSizeInBytes);
        }
        catch
        {
            // Any exception, such as a missing file or a null path, is reported as -1 instead of
            // being thrown.
            return Task.FromResult(-1);
        }
    }

    /// <summary>
    /// Public so callers can name the same folder; every method here reads and writes only inside
    /// it.
    /// </summary>
    public const string CacheDirectoryName = "OnlineOnboarding";
}
