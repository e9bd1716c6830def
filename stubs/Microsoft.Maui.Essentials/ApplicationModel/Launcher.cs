// Stands in for Microsoft.Maui.ApplicationModel.Launcher (Microsoft.Maui.Essentials): logs the file it would hand
// to another app and reports success.
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Storage;

namespace Microsoft.Maui.ApplicationModel
{
    public class OpenFileRequest
    {
        public OpenFileRequest() { }

        public string Title { get; set; }

        public ReadOnlyFile File { get; set; }
    }

    public static class Launcher
    {
        public static Task<bool> OpenAsync(OpenFileRequest request)
        {
            if (request?.File == null) throw new ArgumentNullException(nameof(request));
            if (!System.IO.File.Exists(request.File.FullPath))
                throw new System.IO.FileNotFoundException("File to open not found", request.File.FullPath);
            DeviceLog.Write("Launcher", $"open file {request.File.FullPath} ({request.File.ContentType})");
            // Always reports success; Essentials hands the file to another app, which this stub
            // never does.
            return Task.FromResult(true);
        }
    }
}
