// Stands in for the file types of Microsoft.Maui.Storage (Microsoft.Maui.Essentials): FileBase, ReadOnlyFile,
// FileResult over a path on this machine.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Maui.Storage
{
    public abstract class FileBase
    {
        private string _contentType;
        private string _fileName;

        protected FileBase(string fullPath)
        {
            if (fullPath == null) throw new ArgumentNullException(nameof(fullPath));
            if (string.IsNullOrWhiteSpace(fullPath)) throw new ArgumentException("The file path cannot be an empty string.", nameof(fullPath));
            FullPath = fullPath;
        }

        protected FileBase(string fullPath, string contentType) : this(fullPath)
        {
            _contentType = contentType;
        }

        public string FullPath { get; }

        public string ContentType
        {
            get => _contentType ?? (_contentType = ContentTypes.FromExtension(Path.GetExtension(FullPath)));
            set => _contentType = value;
        }

        public string FileName
        {
            get => _fileName ?? Path.GetFileName(FullPath);
            set => _fileName = value;
        }

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public class ReadOnlyFile : FileBase
    {
        public ReadOnlyFile(string fullPath) : base(fullPath) { }
    }

    public class FileResult : FileBase
    {
        public FileResult(string fullPath) : base(fullPath) { }

        public FileResult(string fullPath, string contentType) : base(fullPath, contentType) { }
    }

    internal static class ContentTypes
    {
        /// <summary>
        /// Only seven extensions map to a type here and all others give application/octet-stream,
        /// whereas MAUI gets the content type from the platform's own MIME lookup.
        /// </summary>
        public static string FromExtension(string extension)
        {
            switch ((extension ?? string.Empty).TrimStart('.').ToLowerInvariant())
            {
                case "pdf": return "application/pdf";
                case "jpg":
                case "jpeg": return "image/jpeg";
                case "png": return "image/png";
                case "gif": return "image/gif";
                case "heic": return "image/heic";
                case "txt": return "text/plain";
                default: return "application/octet-stream";
            }
        }
    }
}
