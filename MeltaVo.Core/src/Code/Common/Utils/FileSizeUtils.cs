using MimeMapping;
using MeltaVo.Core.Code.Common.Services.ImageService;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Common.Utils
{
    public static class FileSizeUtils
    {
        public class CompressImageResult
        {
            public ImageResizeResult Result { get; set; }
            public MemoryStream CompressedMemoryStream { get; set; }
        }

        public enum ImageResizeResult
        {
            SuccessfullyCompressedIfNeeded,
            TooLargeToCompress,
            InvalidFileTypeToCompress,
            Error
        }

        /// <summary>
        /// True only when the file exists and is larger than the limit; without a limit nothing is
        /// too large.
        /// </summary>
        public static bool IsFileSizeTooLarge(string filePath, double? maxAllowedSizeInBytes)
        {
            if (maxAllowedSizeInBytes == null || string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return false;
            }

            return new FileInfo(filePath).Length > maxAllowedSizeInBytes.Value;
        }

        /// <summary>
        /// Only images larger than the limit are recompressed; a null stream with a success result means
        /// the original file is already small enough, and TooLargeToCompress means no quality setting got under the limit.
        /// </summary>
        public static CompressImageResult CompressImage(string filePath, double maxAllowedSizeInBytes)
        {
            try
            {
                // A zero limit is treated as invalid; compared with epsilon because it is a
                // double.
                if (string.IsNullOrEmpty(filePath) || Math.Abs(maxAllowedSizeInBytes) < double.Epsilon)
                {
                    return new CompressImageResult()
                    {
                        Result = ImageResizeResult.Error
                    };
                }
                
                if (!File.Exists(filePath))
                {
                    return new CompressImageResult()
                    {
                        Result = ImageResizeResult.Error
                    };
                }
            
                // The type comes from the file extension alone, not the file contents.
                var mimeType = MimeUtility.GetMimeMapping(filePath);
                if (string.IsNullOrEmpty(mimeType))
                {
                    return new CompressImageResult()
                    {
                        Result = ImageResizeResult.Error
                    };
                }

                // dont compress anything else but images for now
                if (!mimeType.StartsWith("image/", StringComparison.OrdinalIgnoreCase))
                {
                    return new CompressImageResult()
                    {
                        Result = ImageResizeResult.InvalidFileTypeToCompress
                    };
                }
            
                var fileInfo = new FileInfo(filePath);
                var fileSizeInBytes = fileInfo.Length;
            
                // A file exactly at the limit still goes through compression, since only a
                // strictly larger limit skips it.
                if (maxAllowedSizeInBytes > fileSizeInBytes)
                {
                    return new CompressImageResult()
                    {
                        Result = ImageResizeResult.SuccessfullyCompressedIfNeeded
                    };
                }

                var imageService = DependencyUtils.Resolve<IImageService>();

                MemoryStream compressedMemoryStream = null;
                // the most common mobile phone camera quality settings are 90, 80, 70 so starting from 90 seems as a reasonable start
                // also trying lower quality solved the issue when the image was too big and exceeded the 8MB server limit the first time but was getting compressed fine when sent again 
                for (int quality = 91; quality > 0; quality -= 10)
                {
                    compressedMemoryStream = imageService.CompressImage(filePath, quality);
                    
                    if (compressedMemoryStream != null && compressedMemoryStream.Length < maxAllowedSizeInBytes) break;

                    // Clearing the stream here means that if every quality fails, the result
                    // reports the image as too large to compress.
                    compressedMemoryStream = null;
                }

                return new CompressImageResult()
                {
                    Result = compressedMemoryStream != null ? ImageResizeResult.SuccessfullyCompressedIfNeeded : ImageResizeResult.TooLargeToCompress,
                    CompressedMemoryStream = compressedMemoryStream
                };
            }
            catch (Exception e)
            {
                // Any exception, from file access or the image service, is reported as Error.
                return new CompressImageResult()
                {
                    Result = ImageResizeResult.Error
                };
            }
        }
    }
}
