// Stands in for Microsoft.Maui.ApplicationModel.Launcher (Microsoft.Maui.Essentials): logs the URI or file it
// would hand to another app and reports success.
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Storage;

namespace Microsoft.Maui.ApplicationModel
{
    public class OpenFileRequest
    {
        public OpenFileRequest() { }

        public OpenFileRequest(string title, ReadOnlyFile file)
        {
            Title = title;
            File = file;
        }

        public OpenFileRequest(string title, FileBase file) : this(title, new ReadOnlyFile(file)) { }

        public string Title { get; set; }

        public ReadOnlyFile File { get; set; }
    }

    public static class Launcher
    {
        public static Task<bool> CanOpenAsync(string uri) => Task.FromResult(!string.IsNullOrEmpty(uri));

        public static Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(uri != null);

        public static Task<bool> OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task<bool> OpenAsync(Uri uri)
        {
            if (uri == null) throw new ArgumentNullException(nameof(uri));
            DeviceLog.Write("Launcher", $"open {uri.AbsoluteUri}");
            return Task.FromResult(true);
        }

        public static Task<bool> OpenAsync(OpenFileRequest request)
        {
            if (request?.File == null) throw new ArgumentNullException(nameof(request));
            if (!System.IO.File.Exists(request.File.FullPath))
                throw new System.IO.FileNotFoundException("File to open not found", request.File.FullPath);
            DeviceLog.Write("Launcher", $"open file {request.File.FullPath} ({request.File.ContentType})");
            return Task.FromResult(true);
        }

        public static Task<bool> TryOpenAsync(string uri) => OpenAsync(uri);

        public static Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
    }
}
