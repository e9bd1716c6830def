/*
 * Manages files and subdirectories under the MAUI cache directory. Every method builds its path by
 * combining FileSystem.CacheDirectory with an optional subdirectory and a file name. Each method
 * catches all exceptions, logs them through LogTrace and reports failure as null or false instead
 * of throwing. The methods that return Task.FromResult do all their work synchronously before
 * returning.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Maui.Storage;
using MeltaVo.Core.Utils;
using MeltaVo.Core.Code.Common.Services.Toast;
using MeltaVo.Core.Code.Common.Services.Text;

namespace MeltaVo.Core.Code.Common.Services.FileSystem
{
	public class FileSystemCacheService : IFileSystemCacheService
	{
		private readonly IAppToastService _toastService;
		private readonly ITextService _textService;

		/// <summary>
		/// Both services come from DependencyUtils, so they must be registered before this service
		/// is constructed.
		/// </summary>
		public FileSystemCacheService()
		{
			_toastService = DependencyUtils.Resolve<IAppToastService>();
			_textService = DependencyUtils.Resolve<ITextService>();
        }

		public async Task<string> WriteFileToCacheAsync(byte[] file, string fileName, string inDirectory = "")
		{
			try
			{

				// A null array or an empty name gives an error toast and null. An empty array is
				// accepted and writes a zero-length file.
				if (file == null || string.IsNullOrEmpty(fileName))
				{
                   await _toastService?.ShowToastForGeneralError(null, "WriteFileToCacheAsync");
					return null;
				}

                // Path.Combine throws on a null argument, so null is treated as no subdirectory.
                // For example, "docs" and "a.pdf" give "<cache>/docs/a.pdf".
                if (inDirectory == null) inDirectory = string.Empty;

                // WriteAllBytes does not create missing folders, so a subdirectory must first be
                // made with CreateDirectoryInCacheAsync. Otherwise the write throws, is caught,
                // and the method returns null.
                string pathToNewCacheFile = Path.Combine(Microsoft.Maui.Storage.FileSystem.CacheDirectory, inDirectory, fileName);

				if (File.Exists(pathToNewCacheFile))
				{
					File.Delete(pathToNewCacheFile);
				}

				File.WriteAllBytes(pathToNewCacheFile, file);

				// The path is returned only if the file can be found after the write.
				if (File.Exists(pathToNewCacheFile))
					{
					return pathToNewCacheFile;
				}
				else
				{
					return null;
				}
			}
			catch (Exception ex)
			{
                LogTrace.TaggedTrace("FileSystemCacheService", $"{nameof(WriteFileToCacheAsync)}: ", ex);
                return null;
			}
		}

		public async Task<bool> DeleteFileFromCacheAsync(string fileName, string inDirectory = "")
		{
			try
			{
				// An empty name gives a toast and false.
				if (string.IsNullOrEmpty(fileName))
				{
                    await _toastService?.ShowToastForGeneralError(null, "DeleteFileFromCacheAsync");
                    return false;
				}

				if (inDirectory == null) inDirectory = string.Empty;
				string pathToNewCacheFile = Path.Combine(Microsoft.Maui.Storage.FileSystem.CacheDirectory, inDirectory, fileName);

				// A file that is already absent still counts as success, so true means the file is
				// gone, not that something was deleted.
				if (File.Exists(pathToNewCacheFile))
				{
					File.Delete(pathToNewCacheFile);
				}

				return true;
			}
			catch (Exception ex)
			{
                LogTrace.TaggedTrace("FileSystemCacheService", $"{nameof(DeleteFileFromCacheAsync)}: ", ex);
                // Unlike the write path, a failure here shows a toast as well as logging.
                await _toastService?.ShowToastForGeneralError(null, "DeleteFileFromCacheAsync");
                return false;
			}
		}

		public Task<bool> DeleteAllFilesFromCacheAsync()
		{
			try
			{
				// Only files directly in the cache root are removed; subdirectories and their
				// contents stay. If a deletion throws, files deleted before it stay deleted and
				// the method returns false.
				DirectoryInfo di = new DirectoryInfo(Microsoft.Maui.Storage.FileSystem.CacheDirectory);
				foreach (var file in di.GetFiles())
				{
					file.Delete();
				}

				return Task.FromResult(true);
			}
			catch (Exception ex)
			{
                LogTrace.TaggedTrace("FileSystemCacheService", $"{nameof(DeleteAllFilesFromCacheAsync)}: ", ex);
                return Task.FromResult(false);
			}
		}

		public Task<string> CreateDirectoryInCacheAsync(string directory)
		{
			try
			{
				string pathToDirectory = Path.Combine(Microsoft.Maui.Storage.FileSystem.CacheDirectory, directory);
				// CreateDirectory also creates missing parent folders and succeeds when the
				// directory already exists. The full path is returned either way.
				Directory.CreateDirectory(pathToDirectory);

				return Task.FromResult(pathToDirectory);
			}
			catch (Exception ex)
			{
                LogTrace.TaggedTrace("FileSystemCacheService", $"{nameof(CreateDirectoryInCacheAsync)}: ", ex);
                return Task.FromResult<string>(null);
			}
		}

		public Task<bool> DeleteAllFilesFromDirectoryInCacheAsync(string directory)
		{
			try
			{
				string pathToDirectory = Path.Combine(Microsoft.Maui.Storage.FileSystem.CacheDirectory, directory);

				// A missing directory counts as already empty.
				if (!Directory.Exists(pathToDirectory))
				{
					return Task.FromResult(true);
				}

				DirectoryInfo di = new DirectoryInfo(pathToDirectory);
				foreach (var file in di.GetFiles())
				{
					file.Delete();
				}

				return Task.FromResult(true);
			}
			catch (Exception ex)
			{
                LogTrace.TaggedTrace("FileSystemCacheService", $"{nameof(DeleteAllFilesFromDirectoryInCacheAsync)}: ", ex);
                return Task.FromResult(false);
			}
		}

		public Task<bool> DeleteDirectoryFromCacheAsync(string directory)
		{
			try
			{
				string pathToDirectory = Path.Combine(Microsoft.Maui.Storage.FileSystem.CacheDirectory, directory);

				if (!Directory.Exists(pathToDirectory))
				{
					return Task.FromResult(true);
				}

				// The true argument removes the directory together with all nested files and
				// folders.
				Directory.Delete(pathToDirectory, true);

				return Task.FromResult(true);
			}
			catch (Exception ex)
			{
                LogTrace.TaggedTrace("FileSystemCacheService", $"{nameof(DeleteDirectoryFromCacheAsync)}: ", ex);
                return Task.FromResult(false);
			}
		}
    }
}
