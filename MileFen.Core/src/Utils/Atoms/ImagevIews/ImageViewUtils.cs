/*
 * Downloads an SVG image, renders it as a PNG at twice its size and stores it in an image folder
 * under the app cache directory. It returns that file path, or null on any failure. A shared lock
 * serializes the file check and the write across concurrent calls.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using MileFen.Core.Utils;
using SkiaSharp;
using Svg.Skia;
using File = System.IO.File;

namespace MileFen.Core.Utils.Atoms.ImagevIews
{
    public static class ImageViewUtils
    {
        /// <summary>
        /// Guards the cache-file section so that two downloads never write the same path at once.
        /// </summary>
        private static readonly object _fileOpenWriteLock = new object();

        /// <summary>
        /// In this method we are downloading the SVG image and converting it into a PNG,
        /// <para>then we're saving it to the <c>cache</c> directory and returning the path to the new cache file.</para>
        /// </summary>
        public static async Task<string> DownloadSvgAndConvertToPng(string imageUrl)
        {
            if (string.IsNullOrEmpty(imageUrl))
            {
                return null;
            }
            
            try
            {
                // Only the URL's last segment without its extension is kept, so "icons/star.svg"
                // becomes "star.png", and same-named images from different URLs share one file.
                var temporaryFileName = Path.GetFileNameWithoutExtension(imageUrl) + ".png";
                
                var pathToNewCacheFile = Path.Combine(FileSystem.CacheDirectory, Constants.NameOfCacheDirectoryForImages, temporaryFileName);

                // Without internet access, no request is made and null is returned.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    return null;
                }

                using var client = new HttpClient();
                client.Timeout = TimeSpan.FromSeconds(10);
                
                using var data = await client.GetAsync(imageUrl);
                
                using var svg = new SKSvg();
                using var imageStream = await data.Content.ReadAsStreamAsync();
                    
                var loadedSvg = svg.Load(imageStream);
                // A stream that SKSvg cannot parse yields null, so no file is written.
                if (loadedSvg == null)
                {
                    return null;
                }
                
                lock (_fileOpenWriteLock)
                {
                    if (File.Exists(pathToNewCacheFile))
                    {
                        var lastModifyDate = File.GetLastWriteTime(pathToNewCacheFile);
                        var dateDifference = DateTime.Now - lastModifyDate;
                        // A file written less than a minute ago is opened and written over in
                        // place, and an older one is deleted first; for example, a last write 90
                        // seconds ago gives 1.5 minutes, so the file is deleted.
                        if (dateDifference.TotalMinutes >= 1)
                        {
                            File.Delete(pathToNewCacheFile);
                        }
                    }
                    
                    using var outputStream = File.OpenWrite(pathToNewCacheFile);
                    var saved = svg.Save(outputStream, SKColor.Empty, SKEncodedImageFormat.Png, 100, 2f, 2f); // Convert image from SVG to PNG with x2 the original size (for higher resolution)

                    // Null when Skia reports that the encoding failed.
                    return saved ? pathToNewCacheFile : null;
                }
            }
            catch (Exception)
            {
                // ignored
            }
            
            // Reached only after an exception, such as a timeout, a failed request or a missing
            // cache folder, so each of these failures ends as null.
            return null;
        }
    }
}
