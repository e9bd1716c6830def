// Stands in for Microsoft.Maui.ApplicationModel.DataTransfer.Share (Microsoft.Maui.Essentials): there is no share
// sheet here; it logs what would be shared and returns.
using System;
using System.IO;
using System.Linq;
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

        public ShareTextRequest(string text) { Text = text; }

        public ShareTextRequest(string text, string title) : this(text) { Title = title; }

        public string Subject { get; set; }
        public string Text { get; set; }
        public string Uri { get; set; }
    }

    public class ShareFile : FileBase
    {
        public ShareFile(string fullPath) : base(fullPath) { }

        public ShareFile(string fullPath, string contentType) : base(fullPath, contentType) { }

        public ShareFile(FileBase file) : base(file) { }
    }

    public class ShareFileRequest : ShareRequestBase
    {
        public ShareFileRequest() { }

        public ShareFileRequest(string title, ShareFile file) { Title = title; File = file; }

        public ShareFileRequest(string title, FileBase file) : this(title, new ShareFile(file)) { }

        public ShareFileRequest(ShareFile file) { File = file; }

        public ShareFile File { get; set; }
    }

    public class ShareMultipleFilesRequest : ShareRequestBase
    {
        public System.Collections.Generic.List<ShareFile> Files { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(string text) => RequestAsync(new ShareTextRequest(text));

        public static Task RequestAsync(string text, string title) => RequestAsync(new ShareTextRequest(text, title));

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

        public static Task RequestAsync(ShareMultipleFilesRequest request)
        {
            DeviceLog.Write("Share", $"files \"{request.Title}\": " + string.Join(", ", (request.Files ?? new()).Select(f => f.FullPath)));
            return Task.CompletedTask;
        }
    }
}
