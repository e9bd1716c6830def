// Stands in for MimeMapping (MimeUtility): the file-extension to MIME type map for the files the app uploads,
// shares and opens (documents, images, text, archives, audio/video); unknown extensions give the octet-stream type.
using System;
using System.Collections.Generic;
using System.IO;

namespace MimeMapping
{
    public static class MimeUtility
    {
        public const string UnknownMimeType = "application/octet-stream";

        /// <summary>
        /// This map holds only a short list of common extensions, far fewer than the MimeMapping
        /// library's, so an extension that library knows may give the octet-stream type here.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, string> TypeMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            // documents
            ["pdf"] = "application/pdf",
            ["doc"] = "application/msword",
            ["dot"] = "application/msword",
            ["docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            ["xls"] = "application/vnd.ms-excel",
            ["xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            ["ppt"] = "application/vnd.ms-powerpoint",
            ["pptx"] = "application/vnd.openxmlformats-officedocument.presentationml.presentation",
            ["odt"] = "application/vnd.oasis.opendocument.text",
            ["ods"] = "application/vnd.oasis.opendocument.spreadsheet",
            ["odp"] = "application/vnd.oasis.opendocument.presentation",
            ["rtf"] = "application/rtf",
            ["txt"] = "text/plain",
            ["text"] = "text/plain",
            ["log"] = "text/plain",
            ["csv"] = "text/csv",
            ["htm"] = "text/html",
            ["html"] = "text/html",
            ["xml"] = "application/xml",
            ["json"] = "application/json",
            ["eml"] = "message/rfc822",
            ["ics"] = "text/calendar",
            ["vcf"] = "text/vcard",
            // images
            ["jpg"] = "image/jpeg",
            ["jpeg"] = "image/jpeg",
            ["jpe"] = "image/jpeg",
            ["jfif"] = "image/jpeg",
            ["png"] = "image/png",
            ["gif"] = "image/gif",
            ["bmp"] = "image/bmp",
            ["webp"] = "image/webp",
            ["heic"] = "image/heic",
            ["heif"] = "image/heif",
            ["tif"] = "image/tiff",
            ["tiff"] = "image/tiff",
            ["svg"] = "image/svg+xml",
            ["ico"] = "image/x-icon",
            // archives
            ["zip"] = "application/zip",
            ["gz"] = "application/gzip",
            ["7z"] = "application/x-7z-compressed",
            ["rar"] = "application/vnd.rar",
            // audio / video
            ["mp3"] = "audio/mpeg",
            ["m4a"] = "audio/mp4",
            ["wav"] = "audio/wav",
            ["ogg"] = "audio/ogg",
            ["mp4"] = "video/mp4",
            ["m4v"] = "video/x-m4v",
            ["mov"] = "video/quicktime",
            ["avi"] = "video/x-msvideo",
            ["3gp"] = "video/3gpp",
            ["webm"] = "video/webm",
        };

        /// <summary>The MIME type for a file name or path, from its extension alone.</summary>
        public static string GetMimeMapping(string file)
        {
            if (file == null) throw new ArgumentNullException(nameof(file));
            if (string.IsNullOrEmpty(file)) return UnknownMimeType;
            var extension = file.Contains('.') ? Path.GetExtension(file).TrimStart('.') : file;
            return TypeMap.TryGetValue(extension, out var type) ? type : UnknownMimeType;
        }
    }
}
