// Stands in for Microsoft.Maui.ApplicationModel.DataTransfer.Share (Microsoft.Maui.Essentials): there is no share
// sheet here; it logs what would be shared and returns.
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Maui.Storage;

namespace Microsoft.Maui.ApplicationModel.DataTransfer
{
    public class ShareRequestBase
    {
        public string Title { get; set; }
    }

    public class ShareTextRequest : ShareRequestBase
    {
        public ShareTextRequest() { }

        public string Text { get; set; }
        public string Uri { get; set; }
    }

    public class ShareFile : FileBase
    {
        public ShareFile(string fullPath) : base(fullPath) { }
    }

    public class ShareFileRequest : ShareRequestBase
    {
        public ShareFileRequest() { }

        public ShareFile File { get; set; }
    }

    public static class Share
    {
        /// <summary>
        /// Returns once the request is logged; Essentials instead opens the system share sheet so
        /// another app can receive the content.
        /// </summary>
        public static Task RequestAsync(ShareTextRequest request)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));
            if (string.IsNullOrEmpty(request.Text) && string.IsNullOrEmpty(request.Uri))
                throw new ArgumentException("Both the Text and Uri are invalid. Make sure to include at least one of them in the request.");
            DeviceLog.Write("Share", $"text \"{request.Title}\": {request.Text} {request.Uri}".TrimEnd());
            return Task.CompletedTask;
        }

        public static Task RequestAsync(ShareFileRequest request)
        {
            if (request?.File == null) throw new ArgumentException("File path was not specified.");
            if (!File.Exists(request.File.FullPath)) throw new FileNotFoundException("File to share not found", request.File.FullPath);
            DeviceLog.Write("Share", $"file \"{request.Title}\": {request.File.FullPath} ({request.File.ContentType})");
            return Task.CompletedTask;
        }
    }
}
