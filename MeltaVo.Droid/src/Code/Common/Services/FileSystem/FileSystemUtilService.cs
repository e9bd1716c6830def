/*
 * Tells whether a string parses as an Android Uri with a scheme. A plain path such as
 * /sdcard/a.jpg has no scheme, so it gives false, as does any parse exception.
 */
using Android.Net;
using MeltaVo.Core.Code.Common.Services.FileSystem;
using Uri = Android.Net.Uri;

namespace MeltaVo.Droid.Code.Common.Services.FileSystem
{
    public class FileSystemUtilService : IFileSystemUtilService
    {
        bool IFileSystemUtilService.IsAndroidUri(string filePath)
        {
            try
            {
                var parsedUri = Uri.Parse(filePath);
                if (parsedUri == null || parsedUri.Scheme == null)
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
