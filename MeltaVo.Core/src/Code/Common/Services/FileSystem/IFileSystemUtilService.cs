/*
 * Checks whether a file path is an Android URI.
 */
namespace MeltaVo.Core.Code.Common.Services.FileSystem
{
    public interface IFileSystemUtilService
    {
        bool IsAndroidUri(string filePath);
    }
}
